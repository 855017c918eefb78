using System;
using System.Collections.Generic;

namespace Battle_Royale
{
    public enum ItemType
    {
        Weapon,
        Medkit,
        Jacket
    }

    /// <summary>
    /// One item as the network sends it: its type and two values (a weapon's id and ammo, a
    /// medkit's or jacket's amount).
    /// </summary>
    [Serializable]
    public class ItemData
    {
        public ItemType type;
        public int a1;
        public int a2;
    }

    public static class DataUtils
    {
        /// <summary>
        /// Raw data is triples of (type, a1, a2); the list is refilled with one item a triple.
        /// </summary>
        public static void ParseRawItemsData(int[] raw, List<ItemData> list)
        {
            list.Clear();
            for (int i = 0; i + 2 < raw.Length; i += 3)
                list.Add(new ItemData { type = (ItemType)raw[i], a1 = raw[i + 1], a2 = raw[i + 2] });
        }
    }
}
