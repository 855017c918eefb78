using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
    public static class Utils
    {
        public static float PlaneDistSquared(Vector3 a, Vector3 b)
        {
            float dx = a.x - b.x;
            float dz = a.z - b.z;
            return dx * dx + dz * dz;
        }

        /// <summary>
        /// The target on the collider's object or a parent of it, unless it has ignoreViewId.
        /// </summary>
        public static ITarget FindTarget(int ignoreViewId, Collider collider)
        {
            ITarget target = collider.GetComponentInParent<ITarget>();
            if (target == null || target.ViewId == ignoreViewId)
                return null;
            return target;
        }

        public static T RandomElement<T>(this List<T> list)
        {
            return list[Random.Range(0, list.Count)];
        }
    }
}
