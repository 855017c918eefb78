/*
 * Minimap screen that places the player marker from the local character's position when ActiveMap
 * is called. It exposes the unpause button for others to hook.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class UIMiniMap : BaseUI
    {
        [SerializeField] private ButtonAdvanced btnUnpause;
        [SerializeField] private Transform playerMarker;

        public ButtonAdvanced BtnUnpause => btnUnpause;

        public void ActiveMap()
        {
            Character character = Boot.NetGame.SelfPlayer.Character;
            // Does nothing until a local character exists.
            if (character == null)
                return;

            Vector3 pos = character.transform.position;
            // World x and z become the marker's local x and y: a character at (10, 0, -5) gives
            // (10, -5, 0).
            playerMarker.localPosition = new Vector3(pos.x, pos.z, 0);
        }
    }
}
