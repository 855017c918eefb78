/*
 * Makes one button per skin name from the template button. Clicking a button saves the choice to
 * the profile and raises OnSkinChanged.
 */
using System;
using UnityEngine;

namespace Battle_Royale
{
    /// <summary>
    /// One button per skin, named after it, made from the template button.
    /// </summary>
    public class UISkins : BaseUI
    {
        [SerializeField] private ButtonAdvanced btnSkin;

        public event Action<string> OnSkinChanged = skin => { };

        protected override void OnSpawn()
        {
            foreach (string skin in Boot.Data.Game.Skins)
            {
                // Clones go under the template's parent, in the order of GameData's skin list.
                ButtonAdvanced btn = Instantiate(btnSkin, btnSkin.transform.parent);
                btn.name = skin;
                // Each iteration's skin is a fresh variable, so each button reports its own skin.
                btn.OnClick += b => ChooseSkin(skin);
            }
            // The template is hidden after cloning, so the clones copy its active state and stay
            // visible.
            btnSkin.gameObject.SetActive(false);
        }

        private void ChooseSkin(string skin)
        {
            // Saved before the event, so listeners see the stored choice.
            Boot.Data.SetSkin(skin);
            OnSkinChanged(skin);
        }
    }
}
