using UnityEngine;

namespace Battle_Royale
{
    /// <summary>
    /// Marks a place where a player can spawn.
    /// </summary>
    public class PlayerSpawn : MonoBehaviour
    {
    }
}
