/*
 * Shows the license consent window with localized text, a link that opens the license document and
 * an accept button. Accepting turns on the check mark object, then after Boot.WaitTime(1f) stores
 * LicenseAccept = 1 in PlayerPrefs. It then hides the window and calls UIMain.StartAction, which
 * now gets past its license check.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIMessageBoxLicense : BaseUI
    {
        [SerializeField] private Button accept;
        [SerializeField] private Button link;
        [SerializeField] private GameObject checkboxAccept;
        
        [SerializeField] private Text mainText;
        [SerializeField] private Text secondaryText;
        [SerializeField] private Text acceptBtnText;

        private Localization localization;
   
        /// <summary>
        /// Set up in Awake rather than OnSpawn; the texts are filled at once and refreshed on each
        /// language change.
        /// </summary>
        private void Awake()
        {
            localization = Boot.Localization;
            localization.OnLanguageChanged += OnUpdateLocalization;
              OnUpdateLocalization();

             accept.onClick.AddListener(CloseWindow);
            link.onClick.AddListener(() =>
            {
                Application.OpenURL("https://docs.google.com/document/d/LICENSE_DOCUMENT_ID/edit");
            });
        }

        private void CloseWindow()
        {
            checkboxAccept.gameObject.SetActive(true);
		    Boot.WaitTime(1f, () => {
                PlayerPrefs.SetInt("LicenseAccept", 1);
                gameObject.SetActive(false);
                Boot.Get<UIMain>().StartAction();
            });
        }

        private void OnUpdateLocalization()
        {
            mainText.text = localization.Get("license_consent");
            secondaryText.text = localization.Get("license_consent_secondary");
            acceptBtnText.text = localization.Get("license_consent_accept");
        }
      
    }
}
