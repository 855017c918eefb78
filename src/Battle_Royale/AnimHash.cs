/*
 * Caches the Animator hash of "Lobby_action" so callers skip hashing the string.
 */
using UnityEngine;

namespace Battle_Royale
{
    public static class AnimHash
    {
        public static readonly int Lobby_action = Animator.StringToHash("Lobby_action");
    }
}
