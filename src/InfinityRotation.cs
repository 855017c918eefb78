/*
 * Spins its object around local Z each frame at _speedY degrees per second.
 */
using UnityEngine;

public class InfinityRotation : MonoBehaviour {

    [SerializeField]
    float _speedX;
    [SerializeField]
    float _speedY;
    [SerializeField]
    float _speedZ;

    void Update() {
        transform.Rotate(0, 0, _speedY * Time.deltaTime);
    }
}
