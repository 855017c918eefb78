using UnityEngine;

namespace Battle_Royale
{
    public class BaseObj : MonoBehaviour
    {
        /// <summary>
        /// Entry that Boot.Spawn and Boot.Create call once the object is in the scene.
        /// </summary>
        public void Spawn()
        {
            OnSpawn();
        }

        protected virtual void OnSpawn() { }

        public void Despawn()
        {
            Destroy(gameObject);
        }
    }
}
