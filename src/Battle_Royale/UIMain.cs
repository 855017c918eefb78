using System;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    /// <summary>
    /// Main menu screen. It handles nickname entry, the music toggle, the starter-pack and ad
    /// offers, and turns menu buttons on or off while loading or offline.
    /// </summary>
    public class UIMain : BaseUI
    {
        [Header("Music Control")]
        [SerializeField]
        private GameObject Music;
        [SerializeField]
        private ButtonAdvanced MusicOn;
        [SerializeField]
        private ButtonAdvanced MusicOff;
        [Space(2), Header("Variables")]
        [SerializeField] private InputField inputNick;
        [SerializeField] private GameObject errorNick;
        [SerializeField] private ButtonAdvanced btnShop;
        [SerializeField] private ButtonAdvanced btnSettings;
        [SerializeField] private ButtonAdvanced btnPlay;
        [SerializeField] private ButtonAdvanced btnSkip;
        [SerializeField] private ButtonAdvanced btnUpgrade;
        [SerializeField] private ButtonAdvanced btnLeaderBoard;
        [SerializeField] private ButtonAdvanced btnAchievements;
        [SerializeField] private ButtonAdvanced btnDaily;
        [SerializeField] private GameObject offline;
        [SerializeField] private GameObject load;
        [SerializeField] private ButtonAdvanced btnBuyRadio;
        public UnityEngine.UI.Text radioCount;

        [Header("Localization")]
        [SerializeField] private Text errorNickText;
        [SerializeField] private Text placeholder;
        [SerializeField] private Text btnPlayText;
        [SerializeField] private Text btnSkipText;
        [SerializeField] private Text offlineText;
        [SerializeField] private Text _version;
        [SerializeField] Text specialOfferMessage;
        [SerializeField] Text specialOfferStock;
        [SerializeField] Text specialOfferBuyOld;
        [SerializeField] Text specialOfferBuyNow;
        [SerializeField] Text specialOfferBuyMiniAds;
        [SerializeField] Text specialOfferBuyAds;
        [Header("SpecialOffer")]
        [SerializeField] private GameObject popup;
        [SerializeField] ButtonAdvanced buySpecialOffer;
        [SerializeField] ButtonAdvanced skipSpecialOffer;

        [Header("SpecialOfferADS")]
        [SerializeField] GameObject popupAds;
        [SerializeField] ButtonAdvanced buySpecialOfferAds;
        [SerializeField] ButtonAdvanced buyMiniSpecialOfferAds;
        [SerializeField] ButtonAdvanced bgSkipSpecialOfferAds;
        [SerializeField] ButtonAdvanced closeSpecialOfferAds;
        [SerializeField] private GameObject licenseAccept;

        public ButtonAdvanced BtnPlay => btnPlay;
        public ButtonAdvanced BtnSkip => btnSkip;
        public ButtonAdvanced BtnShop => btnShop;
        public ButtonAdvanced BtnSettings => btnSettings;
        public ButtonAdvanced BtnUpgrade => btnUpgrade;

        public ButtonAdvanced BtnBuyRadio => btnBuyRadio;

        public ButtonAdvanced BtnLeaderBoard => btnLeaderBoard;
        public ButtonAdvanced BtnAchievements => btnAchievements;
        public ButtonAdvanced BtnDaily => btnDaily;

        public bool MusicActive => musicActive;

        private Profile profile;
        private Localization localization;
        private string beforeNick;
        private bool musicActive = true;
        private AudioSource soundTrack;

        /// <summary>
        /// Holds the localization key of the nick error on screen, so InitLocalization can
        /// re-translate whichever error is showing after a language change.
        /// </summary>
        private string _currentErrorLocCode = "nickLimit";

        protected override void OnSpawn()
        {
            _version.text = "v" + Application.version;

            // UpdateRadios reads profile, so the direct call below has to come after profile is
            // assigned.
            Boot.Data.OnRadiosChanged += UpdateRadios;
            
            
            profile = Boot.Data.Profile;

            inputNick.text = profile.nick;

            // beforeNick keeps the last nick that passed the length check; onEndEdit falls back to
            // it when the final entry is invalid.
            beforeNick = profile.nick;

            UpdateRadios();

            // MusicOn is visible while music plays, so clicking it turns music off; MusicOff does
            // the reverse.
            MusicOn.OnClick += btn =>
            {
                SetMusicActive(false);
            };

            //Нажата кнопка переключения
            MusicOff.OnClick += btn =>
            {
                SetMusicActive(true);
            };

            buySpecialOfferAds.OnClick += btn => AdsAction();
            buyMiniSpecialOfferAds.OnClick += btn => AdsAction();
            closeSpecialOfferAds.OnClick += btn => ShowSpecialOfferAds(false);
            bgSkipSpecialOfferAds.OnClick += btn => ShowSpecialOfferAds(false);
            

            // localization is only assigned at the end of OnSpawn; these listeners run on later
            // edits, after it is set.
            inputNick.onValueChanged.AddListener(delegate (string val)
            {
                //убираем все пробелы в никнейме
                val = val.Replace(" ", string.Empty);

                // Length is counted after spaces are stripped, so "a b c" becomes "abc", 3
                // characters, and passes.
                if (val.Length < 3 || val.Length > 12)
                {
                    errorNick.gameObject.SetActive(true);
                    _currentErrorLocCode = "nickLimit";
                    errorNickText.text = localization.Get(_currentErrorLocCode);
                }
                else
                {
                    errorNick.gameObject.SetActive(false);
                    beforeNick = val;
                }
            });

            inputNick.onEndEdit.AddListener(delegate (string val)
            {
                //убираем все пробелы в никнейме
                val = val.Replace(" ", string.Empty);

                if (val.Length < 3 || val.Length > 12)
                {
                    // An invalid final entry reverts to the last valid nick. If that is empty
                    // after stripping, "UNAMMED" is used, so this branch never stores an empty
                    // nick.
                    var fallbackNick = beforeNick.Replace(" ", string.Empty);

                    if (fallbackNick == string.Empty)
                        fallbackNick = "UNAMMED";

                    profile.nick = fallbackNick;
                    inputNick.text = fallbackNick;
                }
                else
                {
                    inputNick.text = val;
                    profile.nick = val;
                }

                // The nick is sent on every end of edit, even when it is unchanged or was
                // reverted.
                Boot.PlayFabClient.SetNick(profile.nick);
            });


            localization = Boot.Localization;

            localization.OnLanguageChanged += InitLocalization;
        }

        /// <summary>
        /// Runs when loading ends and again once the licence is accepted. Until then it only shows
        /// the licence box and stops.
        /// </summary>
        public void StartAction()
        {
            if (PlayerPrefs.GetInt("LicenseAccept") != 1)
            {
                licenseAccept.gameObject.SetActive(true);
                return;
            }

            Debug.Log("Start Action");
            // After 3 seconds the daily window gets first claim; the starter-pack offer only
            // appears when the daily window did not show.
            Boot.WaitTime(3, () =>
            {
                UIDaily dailyWindow = Boot.Get<UIDaily>();

                bool isShowedDaily = dailyWindow.ShowOnStart();
                if (isShowedDaily) return;

                ShowSpecialOffer(true);
            });

           
            skipSpecialOffer.OnClick += btn =>
            {
                ShowSpecialOffer(false);
            };

            buySpecialOffer.OnClick += btn =>
            {
                Boot.Purchaser.BuyProductID("com.lastonestanding.starter_pack");
            };
        }

        public void NameNotAvalible()
        {
            errorNick.gameObject.SetActive(true);
            // Storing the key keeps this message, rather than the length error, across a language
            // change.
            _currentErrorLocCode = "nickname_not_available";
            errorNickText.text = localization.Get(_currentErrorLocCode);
        }
      

        /// <summary>
        /// Prices are read each time the offer opens; the old-price label shows GetFakePrice beside
        /// the real price.
        /// </summary>
        public void ShowSpecialOffer(bool val)
        {
            if (val)
            {
                specialOfferBuyNow.text = localization.Get("buy") + ": " + Boot.Purchaser.GetPrice("com.lastonestanding.starter_pack"); //starter paket  
                specialOfferBuyOld.text = localization.Get("buy") + ": " + Boot.Purchaser.GetFakePrice("com.lastonestanding.starter_pack");
            }

            popup.SetActive(val);
        }

        public void ShowSpecialOfferAds(bool val)
        {
            if (val)
            {
                specialOfferBuyAds.text = localization.Get("new_game_ads");
                specialOfferBuyMiniAds.text = localization.Get("btn_race_get_reward") + " 500";
            }

            popupAds.SetActive(val);
        }

        /// <summary>
        /// Opens an external store page, credits 500 coins (the amount shown on the mini-ads
        /// button), hides the ads offer and records OfferAds as 1.
        /// </summary>
        private void AdsAction()
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.partnergame");

            // The cast to int drops any fractional part of the balance before the 500 is added.
            Boot.Data.SetMoney((int)profile.money + 500);

           Boot.Get<UIMain>().ShowSpecialOfferAds(false);
            PlayerPrefs.SetInt("OfferAds", 1);
        }

        private void UpdateRadios()
        {
            radioCount.text = profile.radios.ToString();       
        }

        /// <summary>
        /// true shows MusicOn and hides MusicOff.
        /// </summary>
        public void SetMusicActive(bool val)
        {
            MusicOff.gameObject.SetActive(!val);
            musicActive = val;
            MusicOn.gameObject.SetActive(val);

            // Requires a MapLobby component on the menu map object.
            Boot.MapMenu.gameObject.GetComponent<MapLobby>().SoundTrack.enabled = val;
            // The saved value is inverted: "MusicOn" is stored as 0 when music is on and 1 when it
            // is off.
            PlayerPrefs.SetInt("MusicOn", val ? 0 : 1);
        }

        public void SetNick(string nick)
        {
            inputNick.text = nick;
        }

        //Локализация
        public void InitLocalization()
        {
            errorNickText.text = localization.Get(_currentErrorLocCode);
            placeholder.text = localization.Get("nickPlaceholder");
            btnPlayText.text = localization.Get("play");
            btnSkipText.text = localization.Get("skip");
            offlineText.text = localization.Get("checkInternet");

            specialOfferMessage.text = localization.Get("specialOffer") + "\n" + localization.Get("benefit");
            specialOfferStock.text = localization.Get("stock");
            
        }

        //Отобразить или спрятать кнопки
        public void SetSkip(bool val)
        {
            btnAchievements.gameObject.SetActive(!val);
            btnLeaderBoard.gameObject.SetActive(!val);
            btnBuyRadio.gameObject.SetActive(!val);
            inputNick.gameObject.SetActive(!val);
            btnPlay.gameObject.SetActive(!val);
            btnShop.gameObject.SetActive(!val);
            btnUpgrade.gameObject.SetActive(!val);
            btnSettings.gameObject.SetActive(!val);
            btnSkip.gameObject.SetActive(val);
            btnDaily.gameObject.SetActive(!val);
        }

        /// <summary>
        /// Disabling the ButtonAdvanced components blocks clicks but leaves the buttons visible.
        /// Leaderboard, achievements and radio buttons stay enabled.
        /// </summary>
        public void SetOffline(bool val)
        {
            offline.SetActive(val);

            btnShop.enabled = !val;
            btnUpgrade.enabled = !val;
            btnPlay.enabled = !val;
            btnSkip.enabled = !val;
            btnSettings.enabled = !val;
            MusicOn.enabled = !val;
            MusicOff.enabled = !val;
            btnDaily.enabled = !val;
        }

        /// <summary>
        /// Uses the same button set as SetOffline. Every call with false runs StartAction again.
        /// </summary>
        public void SetLoad(bool val)
        {
            btnShop.enabled = !val;
            btnUpgrade.enabled = !val;
            btnPlay.enabled = !val;
            btnSkip.enabled = !val;
            btnSettings.enabled = !val;
            MusicOn.enabled = !val;
            MusicOff.enabled = !val;
            btnDaily.enabled = !val;

            load.SetActive(val);

            if(val == false)
            {
                StartAction();
            }
        }



        public void OnEnable()
        {
         
        }
    }
}
