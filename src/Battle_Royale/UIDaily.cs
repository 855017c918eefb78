using System;
using UnityEngine;

namespace Battle_Royale
{
    public class UIDaily : BaseUI
    {
        [SerializeField] private ButtonAdvanced btnClose;

        protected override void OnSpawn()
        {
            btnClose.OnClick += btn => Deactivate();
        }

        /// <summary>
        /// Shows the window on the first start of a day and says whether it did.
        /// </summary>
        public bool ShowOnStart()
        {
            string today = DateTime.Today.ToString("yyyy-MM-dd");
            if (PlayerPrefs.GetString("DailyShown") == today)
                return false;

            PlayerPrefs.SetString("DailyShown", today);
            Activate();
            return true;
        }
    }
}
