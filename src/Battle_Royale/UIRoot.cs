using UnityEngine;

namespace Battle_Royale
{
    /// <summary>
    /// Spawns one of each screen under itself; the main screen and the money bar start shown.
    /// </summary>
    public class UIRoot : BaseObj
    {
        [SerializeField] private Transform indicators;

        private UIMain main;
        private UIMenuMoney money;
        private UIDaily daily;
        private UIMessageBox messageBox;
        private UIMenuBack back;
        private UIMenuHack hack;
        private UIMatch match;
        private UISkins skins;
        private UIEmodji emodji;
        private UIMessageFreeCash messageFreeCash;
        private UIStick stick;
        private UIPlayer player;

        public UISkins Skins => skins;
        public UIEmodji Emodji => emodji;
        public UIMessageFreeCash MessageFreeCash => messageFreeCash;
        public Transform Indicators => indicators;
        public UIStick Stick => stick;
        public UIPlayer Player => player;

        protected override void OnSpawn()
        {
            main = Boot.Spawn<UIMain>(transform);
            money = Boot.Spawn<UIMenuMoney>(transform);
            daily = Hidden(Boot.Spawn<UIDaily>(transform));
            messageBox = Boot.Spawn<UIMessageBox>(transform);
            back = Hidden(Boot.Spawn<UIMenuBack>(transform));
            hack = Hidden(Boot.Spawn<UIMenuHack>(transform));
            match = Hidden(Boot.Spawn<UIMatch>(transform));
            skins = Hidden(Boot.Spawn<UISkins>(transform));
            emodji = Hidden(Boot.Spawn<UIEmodji>(transform));
            messageFreeCash = Hidden(Boot.Spawn<UIMessageFreeCash>(transform));
            stick = Hidden(Boot.Spawn<UIStick>(transform));
            player = Hidden(Boot.Spawn<UIPlayer>(transform));
        }

        private static T Hidden<T>(T screen) where T : BaseUI
        {
            screen.Deactivate();
            return screen;
        }
    }
}
