/*
 * Copies cameraPosition's world position onto this object every frame; rotation is untouched.
 */
using UnityEngine;

public class MoveCamera : MonoBehaviour
{
    [SerializeField]
    private Transform cameraPosition;

    private void Update()
    {
        transform.position = cameraPosition.position;
    }
}
