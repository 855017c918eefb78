/*
 * Local player's health bar: SetHealth sets the image's fill amount, clamped by Unity to 0..1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIPlayer : BaseUI
    {
        [SerializeField] private Image health;

        public void SetHealth(float val)
        {
            health.fillAmount = val;
        }
    }
}
