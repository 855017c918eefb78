using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    /// <summary>
    /// Match overlay with counters, match and timer text, the battle-ring timer and two minimaps,
    /// of which only one is used per map.
    /// </summary>
    public class UIMatch : BaseUI
    {

        [SerializeField] private ButtonAdvanced btnMap;
        [SerializeField] private Text textTargets;
        [SerializeField] private Text textVictims;
        [SerializeField] private Text textMatch;
        [SerializeField] private Text textTimer;

        [SerializeField] private Text battleRingTimerText;
        [SerializeField] private Image battleRingTimerImage;

        [Header("Localization")]
        [SerializeField] private Text labelTargets;
        [SerializeField] private Text labelVictims;

        private Localization localization;

        public bool MapPressed { get; private set; }

        private bool mapClicked = false;

        private UIMiniMap miniMap;
        private UIMiniMap miniMapPripyat;

        private void OnDisable()
        {
            // The ring timer is cleared on both enable and disable, so a new match never starts
            // with the previous ring state.
            battleRingTimerText.text = string.Empty;
            battleRingTimerImage.fillAmount = 1f;

            ActiveBtnMap(false);
            // Depends on the minimaps created in OnSpawn.
            miniMap.SetEnabled(false);
            miniMapPripyat.SetEnabled(false);
        }

        private void OnEnable()
        {
            battleRingTimerText.text = string.Empty;
            battleRingTimerImage.fillAmount = 1f;

        }

        protected override void OnShow()
        {
            // In Group and Zombies modes the counters mean allies and enemies, matching SetGroup;
            // other modes use the default labels.
            if (Boot.GameModeHandler.GameMode == GameMode.Group || Boot.GameModeHandler.GameMode == GameMode.Zombies)
            {
                labelTargets.text = localization.Get("labelAllies");
                labelVictims.text = localization.Get("labelEnemies");
            }
            else
            {
                InitLocalization();
            }
        }

        protected override void OnSpawn()
        {
            miniMap = Boot.Create<UIMiniMap>(transform);
            // Sibling index 0 draws the minimap behind the rest of the overlay.
            miniMap.transform.SetSiblingIndex(0);
            miniMap.SetEnabled(false);
            miniMap.BtnUnpause.OnDown += OnMapBtnClick;

            miniMapPripyat = Boot.Create<UIMiniMapPripyat>(transform);
			miniMapPripyat.transform.SetSiblingIndex(0);
			miniMapPripyat.SetEnabled(false);
            miniMapPripyat.BtnUnpause.OnDown += OnMapBtnClick;

            btnMap.OnDown += OnMapBtnClick;
            // The map button stays inactive until ActiveBtnMap(true).
            btnMap.enabled = false;

            SetTargets(0);
            SetVictims(0);
            SetMatch(string.Empty);

            localization = Boot.Localization;
            localization.OnLanguageChanged += OnShow;

            battleRingTimerText.text = string.Empty;
            battleRingTimerImage.fillAmount = 1f;
        }

        /// <summary>
        /// The click is latched in mapClicked for UpdateInput, and the matching minimap toggles its
        /// visibility on each click.
        /// </summary>
        private void OnMapBtnClick(ButtonAdvanced btn)
        {
            mapClicked = true;
            // Only "Map_Battle" uses the standard minimap; any other map name uses the Pripyat
            // one.
            if(Boot.Starter.mapBattleName == "Map_Battle")
            {
                miniMap.SetEnabled(!miniMap.gameObject.activeSelf);
                miniMap.ActiveMap();
            }
            else
            {
                miniMapPripyat.SetEnabled(!miniMapPripyat.gameObject.activeSelf);
            miniMapPripyat.ActiveMap();
            }
           
        }

        //Локализация
        public void InitLocalization()
        {
            labelTargets.text = localization.Get("labelTargets");
            labelVictims.text = localization.Get("labelVictims");
        }

        StringFast str = new StringFast(32);

        /// <summary>
        /// Allies go to the targets text and enemies to the victims text, matching the labels
        /// OnShow sets for group modes.
        /// </summary>
        public void SetGroup(int enemies, int allies)
        {
            textTargets.text = allies.ToString();
            textVictims.text = enemies.ToString();
        }

        public void SetTargets(int val)
        {
            textTargets.text = str.S(val).ToString();
        }

        public void SetVictims(int val)
        {
            textVictims.text = str.S(val).ToString();
        }

        public void SetMatch(string val)
        {
            textMatch.text = val;
        }

        public void SetTime(string val)
        {
            textTimer.text = val;
        }

        public void ActiveBtnMap(bool val)
        {
            btnMap.enabled = val;
        }

        /// <summary>
        /// MapPressed reports whether a click happened since the previous call, then the latch
        /// resets.
        /// </summary>
        public void UpdateInput()
        {
            MapPressed = mapClicked;
            mapClicked = false;
        }

        public void SetStateTimer(bool state)
        {
        }

        public void SetTimeTimer(int time)
        {
        }
    }
}
