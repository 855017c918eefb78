/*
 * A Weapon keeps one ItemData slot, which RemoveWeaponFromSlot empties to null.
 */
namespace Battle_Royale
{
    public class Weapon
    {
        private ItemData slot;

        public void RemoveWeaponFromSlot()
        {
            slot = null;
        }
    }
}
