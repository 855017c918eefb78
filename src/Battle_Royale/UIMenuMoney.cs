using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    /// <summary>
    /// Money bar showing the coin count, plus a rewarded-ad button that animates a count-up before
    /// crediting coins.
    /// </summary>
    public class UIMenuMoney : BaseUI
    {
        [SerializeField] private Text textMoney;
        [SerializeField] private ButtonAdvanced adsButton;
        [SerializeField] private ButtonAdvanced adsOff;
        [SerializeField] private ButtonAdvanced _buttonOpenShop;
        [SerializeField] ButtonAdvanced _btnShop;

        [Header("Localization")]
        [SerializeField] Text FreeCashText;

        private Localization localization;

        public ButtonAdvanced ButtonOpenShop => _buttonOpenShop;
        public ButtonAdvanced ButtonShop => _btnShop;

        StringFast str = new StringFast(32);

        protected override void OnSpawn()
        {
            UpdateMoney();

            Boot.Data.OnMoneyChanged += UpdateMoney;

            adsButton.OnClick += OnRewardedAdButtonClick;

            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;
        }

        //Локализация
        public void InitLocalization()
        {
            FreeCashText.text = localization.Get("freeCash");
        }

        public void DisableAdsOff()
        {
            adsOff.gameObject.SetActive(false);
        }

        private void UpdateMoney()
        {
            textMoney.text = str.S((int)Boot.Data.Profile.money).ToString();
        }

        private void OnRewardedAdButtonClick(ButtonAdvanced btn)
        {
            // The second callback is empty, so that outcome grants nothing.
            Boot.AdsManager.ShowRewarded(() =>
            {
                int reward = Boot.Data.Game.adRewardMoney;

                Boot.UIRoot.MessageFreeCash.ShowMessage(reward, () =>
                {
                    StartCoroutine(RewardRoutine(reward, 1, 0.08f)); //Анимация добавления денег за просмотр рекламы
                });

            }, () => { });
        }

        /// <summary>
        /// Raises the shown amount by step every timeStep and credits the money only at the end.
        /// Reward 100, step 1 and 0.08 s take about 8 seconds.
        /// </summary>
        private IEnumerator RewardRoutine(int reward, int step, float timeStep)
        {
            int added = 0;
            // The balance is read once, so the count-up starts from the value at the start.
            int money = (int)Boot.Data.Profile.money;

            while (added < reward)
            {
                added += step;
                textMoney.text = str.S(money + added).ToString();
                yield return new WaitForSeconds(timeStep);
            }

            Boot.Data.AddMoney(reward);
        }
    }
}
