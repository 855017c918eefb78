using System;
using UnityEngine;

namespace Battle_Royale
{
    /// <summary>
    /// One button per emoji, named after it, made from the template button; the select button
    /// ends the emoji.
    /// </summary>
    public class UIEmodji : BaseUI
    {
        [SerializeField] private ButtonAdvanced btnEmodji;
        [SerializeField] private ButtonAdvanced btnSelect;

        public event Action<int> OnEmodjiChanged = id => { };
        public event Action OnEmodjiSelected = () => { };

        protected override void OnSpawn()
        {
            for (int i = 0; i < Boot.Data.Game.Emodji.Count; i++)
            {
                int id = i;
                ButtonAdvanced btn = Instantiate(btnEmodji, btnEmodji.transform.parent);
                btn.name = Boot.Data.Game.Emodji[i];
                btn.OnClick += b => OnEmodjiChanged(id);
            }
            btnEmodji.gameObject.SetActive(false);

            btnSelect.OnClick += b => OnEmodjiSelected();
        }
    }
}
