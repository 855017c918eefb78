/*
 * Builds the UI tree. Each screen is spawned as a child of this object in a fixed order. Screens
 * passed through Hidden are deactivated right after their OnSpawn ran, so their button wiring is
 * set while they stay invisible. Screens not passed through Hidden stay shown. Some screens are
 * kept in fields for direct access; the rest are found with Boot.Get.
 */
using UnityEngine;

namespace Battle_Royale
{
    /// <summary>
    /// Spawns one of each screen under itself; the main screen and the money bar start shown.
    /// </summary>
    public class UIRoot : BaseObj
    {
        /// <summary>
        /// Set in the prefab; the parent under which in-world indicators are placed.
        /// </summary>
        [SerializeField] private Transform indicators;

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
            // Children are added in this order, which is also their sibling order under this
            // object.
            Boot.Spawn<UIMain>(transform);
            Boot.Spawn<UIMenuMoney>(transform);
            Hidden(Boot.Spawn<UIDaily>(transform));
            Boot.Spawn<UIMessageBox>(transform);
            Hidden(Boot.Spawn<UIMenuBack>(transform));
            Hidden(Boot.Spawn<UIMenuHack>(transform));
            Hidden(Boot.Spawn<UIMatch>(transform));
            // Fields keep direct references; the other screens are reached through Boot.Get.
            skins = Hidden(Boot.Spawn<UISkins>(transform));
            emodji = Hidden(Boot.Spawn<UIEmodji>(transform));
            messageFreeCash = Hidden(Boot.Spawn<UIMessageFreeCash>(transform));
            stick = Hidden(Boot.Spawn<UIStick>(transform));
            player = Hidden(Boot.Spawn<UIPlayer>(transform));
        }

        private static T Hidden<T>(T screen) where T : BaseUI
        {
            // Deactivate only hides, so OnShow isn't called for these until they are first
            // activated.
            screen.Deactivate();
            return screen;
        }
    }
}
