using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    /// <summary>
    /// Rate-us box with two answers. Either answer destroys the box.
    /// </summary>
    public class UIMessageBoxRateUs : BaseUI
    {
        [SerializeField] private Text title;
        [SerializeField] private Text message;
        [SerializeField] private ButtonAdvanced btnYes;
        [SerializeField] private ButtonAdvanced btnNo;

        [Header("Localization")]
        [SerializeField] private Text btnYesText;
        [SerializeField] private Text btnNoText;

        private Localization localization;

        private System.Action yesCB = null;
        private System.Action noCB = null;

        protected override void OnSpawn()
        {
            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;

            // Labels are set at once, because the box can be shown before any language change
            // happens.
            InitLocalization();

            btnYes.OnClick += BtnYes_OnClick;
            btnNo.OnClick += BtnNo_OnClick;

            Deactivate();
        }

        //Локализация
        public void InitLocalization()
        {
            btnYesText.text = localization.Get("rate_us_msg_5_star");
            btnNoText.text = localization.Get("rate_us_msg_1_4_star");
        }

        public void ShowQuestion(string caption, string msg, System.Action yesCallback, System.Action noCallback)
        {
            title.text = caption;
            message.text = msg;
            yesCB = yesCallback;
            noCB = noCallback;

            btnYes.gameObject.SetActive(true);
            btnNo.gameObject.SetActive(true);

            Activate();
        }

        private void BtnYes_OnClick(ButtonAdvanced button)
        {
            HandleClick(yesCB);
        }

        private void BtnNo_OnClick(ButtonAdvanced button)
        {
            HandleClick(noCB);
        }

        /// <summary>
        /// Hides the box and clears both callbacks. It runs the chosen callback, then unsubscribes
        /// and destroys this object.
        /// </summary>
        private void HandleClick(System.Action callback)
        {
            Deactivate();

            yesCB = null;
            noCB = null;

            if (callback != null)
            {
                callback();
            }

            // Unsubscribing before Destroy keeps the language event from calling into a destroyed
            // component.
            localization.OnLanguageChanged -= InitLocalization;
			Destroy(this.gameObject);
        }

        /// <summary>
        /// Only hides, and runs no callback. It also unsubscribes, so the labels are no longer
        /// refreshed on later language changes.
        /// </summary>
        public void Close()
        {
            localization.OnLanguageChanged -= InitLocalization;
            gameObject.SetActive(false);
        }

        private void Update()
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                Close();
            }
        }
    }
}
