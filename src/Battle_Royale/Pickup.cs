using System.Collections.Generic;

namespace Battle_Royale
{
    /// <summary>
    /// The world items a character stands on, and the items it can pick up from them.
    /// </summary>
    public class Pickup
    {
        private readonly List<IWorldItem> worldItems = new List<IWorldItem>();
        private readonly List<ItemData> items = new List<ItemData>();

        public List<ItemData> Items => items;

        public void StepOnWorldItem(IWorldItem item)
        {
            if (!worldItems.Contains(item))
                worldItems.Add(item);
        }

        public void StepOutWorldItem(IWorldItem item)
        {
            worldItems.Remove(item);
        }

        public void UpdatePickup()
        {
            items.Clear();
            foreach (IWorldItem item in worldItems)
                items.AddRange(item.Data);
        }
    }
}
