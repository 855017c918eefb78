using UnityEngine;

namespace Battle_Royale
{
    /// <summary>
    /// The zone of a match: its centre on x/z, its radius and the damage a second outside it.
    /// </summary>
    public class Stager
    {
        public Vector2 ZCenter;
        public float ZRadius;
        public int ZHealth;

        public bool IsInZone(Vector3 position)
        {
            return Vector2.Distance(new Vector2(position.x, position.z), ZCenter) <= ZRadius;
        }
    }
}
