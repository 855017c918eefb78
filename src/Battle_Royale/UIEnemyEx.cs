/*
 * Enemy health bar: SetHealth sets the image's fill amount, which Unity clamps to 0..1, and
 * SetProgressColor tints it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIEnemyEx : BaseUI
    {
        [SerializeField] private Image progress;

        public void SetHealth(float val)
        {
            progress.fillAmount = val;
        }

        public void SetProgressColor(Color color)
        {
            progress.color = color;
        }
    }
}
