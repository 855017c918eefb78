/*
 * Base for menu maps that show the player's character: on load it spawns a CharSkin in the slot,
 * subscribes to skin and emoji changes from the UI, and applies the profile's skin. Derived maps
 * react through OnUpdateSkin. Unload removes the same handlers and despawns the skin, so load and
 * unload must be paired.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class MapMenu : BaseMap
    {
        [SerializeField] private Transform charSlot = default;

        protected CharSkin skin;
        public Transform CharSlot => charSlot;

        protected override void OnLoad()
        {
            skin = Boot.Spawn<CharSkin>(CharSlot);

            Boot.UIRoot.Skins.OnSkinChanged += UpdateSkin;
            Boot.UIRoot.Emodji.OnEmodjiChanged += UpdateEmodji;
            Boot.UIRoot.Emodji.OnEmodjiSelected += SelectedEmodji;

            // Applying the profile skin here also calls OnUpdateSkin, so a derived map sets up its
            // skin during load.
            UpdateSkin(Boot.Data.Profile.skin);
        }

        public void UpdateSkin(string newSkin)
        {
            skin.SetSkin(Boot.Data.Game.GetSkin(newSkin));
            OnUpdateSkin();
        }

        public void UpdateEmodji(int id)
        {
            skin.SetAndPlayEmodji(Boot.Data.Game.GetEmodji(id));
            OnUpdateSkin();
        }

        public void SelectedEmodji()
        {
            skin.SetCancelEmodjiTrigger();
        }

        protected virtual void OnUpdateSkin() { }

        protected override void OnUnload()
        {
            // Handlers are removed before the skin is despawned, so no UI event reaches a null
            // skin.
            Boot.UIRoot.Skins.OnSkinChanged -= UpdateSkin;
            Boot.UIRoot.Emodji.OnEmodjiChanged -= UpdateEmodji;
            Boot.UIRoot.Emodji.OnEmodjiSelected -= SelectedEmodji;

            skin.Despawn();
            skin = null;
        }
    }
}
