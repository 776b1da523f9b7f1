/*
 * Bobs an object on a sine wave above its Start position and spins it about its own vertical axis.
 */
using UnityEngine;

public class Hover : MonoBehaviour
{
    private Vector3 _basePosition;
    [SerializeField] public HoverSettings settings;

    [System.Serializable]
    public struct HoverSettings
    {
        [SerializeField] public float hoverRange;
        [SerializeField] public float hoverHeight;
        [SerializeField] public float hoverSpeed;
        [SerializeField] public float rotationSpeed;
    }
    
    void Start()
    {
        _basePosition = transform.position;
    }

    void Update()
    {
        float range = settings.hoverRange;
        float height = settings.hoverHeight;
        float speed = settings.hoverSpeed;
        float rotationSpeed = settings.rotationSpeed;
        
        // With range 2 the sine term spans -2 to 2 and the half-range adds 1, so y moves between
        // height-1 and height+3 above the start.
        transform.position = new Vector3(
            _basePosition.x, 
            _basePosition.y + height + Mathf.Sin(Time.time * speed) * range + range * 0.5f, 
            _basePosition.z
        );
        
        transform.Rotate(0, Time.deltaTime * rotationSpeed, 0, Space.Self);
    }
}
