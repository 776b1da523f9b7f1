/*
 * Spins this object about its local X axis, rotationSpeed degrees per second.
 */
using UnityEngine;

public class WindmillSailsSpin : MonoBehaviour {
    [SerializeField] private float rotationSpeed;

    void Update() {
        transform.Rotate(Time.deltaTime * rotationSpeed, 0, 0, Space.Self);
    }
}
