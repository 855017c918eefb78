using UnityEngine;

namespace Battle_Royale
{
    /// <summary>
    /// The car's engine sound.
    /// </summary>
    public class CarAudio : MonoBehaviour
    {
    }
}
