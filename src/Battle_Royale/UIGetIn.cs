using UnityEngine;

namespace Battle_Royale
{
    /// <summary>
    /// A vehicle's indicator: its button gets the local character in, or out when it drives.
    /// </summary>
    public class UIGetIn : BaseUI
    {
        [SerializeField] private ButtonAdvanced btnGetIn;

        private BaseVehicle vehicle;

        protected override void OnSpawn()
        {
            btnGetIn.OnClick += OnGetInClick;
        }

        public void SetVehicle(BaseVehicle val)
        {
            vehicle = val;
        }

        private void OnGetInClick(ButtonAdvanced btn)
        {
            Character character = Boot.NetGame.SelfPlayer.Character;
            if (vehicle == null || character == null)
                return;

            if (vehicle.Character == character)
                vehicle.GetOut();
            else if (vehicle.LackChar && character.CanTakeVehicle())
                vehicle.GetIn();
        }
    }
}
