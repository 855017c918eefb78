/*
 * Wraps AdNetwork.ShowRewarded so its watched flag calls exactly one callback: rewarded when true,
 * failed otherwise.
 */
using System;

namespace Battle_Royale
{
    public class AdsManager
    {
        public void ShowRewarded(Action rewarded, Action failed)
        {
            AdNetwork.ShowRewarded(watched =>
            {
                if (watched)
                    rewarded();
                else
                    failed();
            });
        }
    }
}
