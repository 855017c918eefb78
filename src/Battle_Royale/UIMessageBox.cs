/*
 * A reusable dialog with two layouts: ShowQuestion with yes and no buttons, and ShowMessage with a
 * single close button. Each Show call sets the title and text, stores the callback for the visible
 * buttons and nulls the others. A button click hides the dialog, clears all stored callbacks and
 * only then runs the one it took, so a callback can open the dialog again with fresh callbacks.
 * Escape closes it without running any callback.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIMessageBox : BaseUI
    {
        [SerializeField] private Text title;
        [SerializeField] private Text message;
        [SerializeField] private ButtonAdvanced btnYes;
        [SerializeField] private ButtonAdvanced btnNo;
        [SerializeField] private ButtonAdvanced btnClose;

        [Header("Localization")]
        [SerializeField] private Text btnYesText;
        [SerializeField] private Text btnNoText;

        private Localization localization;

        /// <summary>
        /// Pending callbacks; between a Show call and the next click, only those of the current
        /// layout are non-null.
        /// </summary>
        private System.Action yesCB = null;
        private System.Action noCB = null;
        private System.Action closeCB = null;

        protected override void OnSpawn()
        {
            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;
            InitLocalization();

            btnYes.OnClick += BtnYes_OnClick;
            btnNo.OnClick += BtnNo_OnClick;
            btnClose.OnClick += BtnClose_OnClick;

            Deactivate();
        }

        //Локализация
        public void InitLocalization()
        {
            btnYesText.text = localization.Get("yes");
            btnNoText.text = localization.Get("no");
        }

        public void ShowQuestion(string caption, string msg, System.Action yesCallback, System.Action noCallback)
        {
            title.text = caption;
            message.text = msg;
            yesCB = yesCallback;
            noCB = noCallback;
            closeCB = null;

            btnYes.gameObject.SetActive(true);
            btnNo.gameObject.SetActive(true);
            btnClose.gameObject.SetActive(false);

            Activate();
        }

        public void ShowMessage(string caption, string msg, System.Action closeCallback)
        {
            title.text = caption;
            message.text = msg;
            yesCB = null;
            noCB = null;
            closeCB = closeCallback;

            btnYes.gameObject.SetActive(false);
            btnNo.gameObject.SetActive(false);
            btnClose.gameObject.SetActive(true);

            Activate();
        }

        /// <summary>
        /// The callback is copied before clearing, because clearing after the call would wipe
        /// callbacks that a nested ShowQuestion or ShowMessage had just stored.
        /// </summary>
        private void BtnYes_OnClick(ButtonAdvanced button)
        {
            Deactivate();

            System.Action callback = yesCB;
            yesCB = null;
            noCB = null;
            closeCB = null;

            if(callback != null)
            {
                callback();
            }
        }

        private void BtnNo_OnClick(ButtonAdvanced button)
        {
            Deactivate();

            System.Action callback = noCB;
            yesCB = null;
            noCB = null;
            closeCB = null;

            if (callback != null)
            {
                callback();
            }
        }

        private void BtnClose_OnClick(ButtonAdvanced button)
        {
            Deactivate();

            System.Action callback = closeCB;
            yesCB = null;
            noCB = null;
            closeCB = null;

            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Hides the object directly and leaves the stored callbacks set; the next Show call
        /// replaces them.
        /// </summary>
        public void Close()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Update runs only while the dialog is active, so Escape key-up closes an open box.
        /// </summary>
        private void Update()
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                Close();
            }
        }
    }
}
