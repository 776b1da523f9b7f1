using UnityEngine;

public class PlayerCam : MonoBehaviour
{
    /// <summary>
    /// Static so settings can change it for every camera at once.
    /// </summary>
    public static float Sensitivity = 400;

    [SerializeField]
    private Transform orientation;

    private float xRotation;
    private float yRotation;

    // Start is called before the first frame update
    private void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    // Update is called once per frame
    private void Update()
    {
        // get mouse inputs
        float mouseX = Input.GetAxisRaw("Mouse X") * Time.deltaTime * Sensitivity;
        // Scaling by deltaTime keeps turn speed per unit of mouse movement tied to this
        // sensitivity across frame rates.
        float mouseY = Input.GetAxisRaw("Mouse Y") * Time.deltaTime * Sensitivity;

        yRotation += mouseX;
        // Subtracting makes moving the mouse up tilt the view up.
        xRotation -= mouseY;

        // make sure camera cannot overrotate
        xRotation = Mathf.Clamp(xRotation, -90f, 90f);

        // rotate the cam and orientation
        transform.rotation = Quaternion.Euler(xRotation, yRotation, 0);
        // Orientation gets yaw only, so movement direction stays level when looking up or down.
        orientation.rotation = Quaternion.Euler(0, yRotation, 0);
    }
}
