/*
 * Free-cash popup: ShowMessage sets the amount text, stores a close callback and shows the window.
 * The close button hides it and then runs that callback once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIMessageFreeCash : BaseUI
    {
        [SerializeField] private Text textAmount;
        [SerializeField] private ButtonAdvanced btnClose;

        private Action onClose;

        protected override void OnSpawn()
        {
            btnClose.OnClick += btn =>
            {
                Deactivate();
                // Clearing before the call stops a second close from repeating it, and lets the
                // callback call ShowMessage again.
                Action callback = onClose;
                onClose = null;
                if (callback != null)
                    callback();
            };
        }

        public void ShowMessage(int amount, Action onClose)
        {
            // An amount of 100 shows as "+100".
            textAmount.text = "+" + amount;
            this.onClose = onClose;
            Activate();
        }
    }
}
