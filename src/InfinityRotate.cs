/*
 * Spins its object each frame at per-axis speeds in degrees per second, scaled by frame time.
 */
using UnityEngine;

public class InfinityRotate : MonoBehaviour {

    [SerializeField]
    float _speedX;
    [SerializeField]
    float _speedY;
    [SerializeField]
    float _speedZ;

    void Update() {
        transform.Rotate(_speedX * Time.deltaTime, _speedY * Time.deltaTime, _speedZ * Time.deltaTime);
    }
}
