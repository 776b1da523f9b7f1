/*
 * Each frame, reads the "Aim" action and eases this object's local position toward aimDownSightPos
 * or its starting position. It also eases the camera field of view toward aimDownSightFov or 50,
 * and hides the crosshair while aiming. Start must capture the resting position and the crosshair
 * before Update uses them.
 */
using FPSCharacterController.Scrips;
using UnityEngine;
using UnityEngine.UIElements;

public class AimDownSights : MonoBehaviour
{
    [Header("Rendering Camera")]
    [SerializeField]
    private Camera cam;

    [Header("Keybindings")]
    [SerializeField]
    private KeyCode zoomKey = KeyCode.Mouse1;

    [SerializeField]
    private float aimDownSightFov;
    /// <summary>
    /// Hip-fire field of view; also restored when aim is released, so keep it equal to the value
    /// Update sets then.
    /// </summary>
    private float _targetFOV = 50;

    [Header("Zoom Properties")]
    [SerializeField]
    private Vector3 aimDownSightPos;

    private Vector3 _startPos;
    [SerializeField]
    private float speed = 10f;
    public bool isADS;

    private UIDocument _uiDocument;
    private VisualElement _crosshair;

    private void Start()
    {
        // Captured once, so the object must sit in its hip position when Start runs.
        _startPos = transform.localPosition;
        _uiDocument = GetComponent<UIDocument>();
        VisualElement root = _uiDocument.rootVisualElement;
        _crosshair = root.Q<VisualElement>("Crosshair");
    }

    private void Update()
    {
        isADS = SettingsController.PlayerInput.actions["Aim"].IsPressed();

        if (isADS)
        {
            // The blend factor is Time.deltaTime * speed. At speed 10 and 60 fps it is about 0.17,
            // so each frame closes about a sixth of the remaining gap; a factor of 1 or more snaps
            // straight to the target.
            transform.localPosition = Vector3.Lerp(transform.localPosition, aimDownSightPos, Time.deltaTime * speed);
            _targetFOV = aimDownSightFov;
        }
        else
        {
            transform.localPosition = Vector3.Lerp(transform.localPosition, _startPos, Time.deltaTime * speed);
            _targetFOV = 50;
        }

        cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, _targetFOV, Time.deltaTime * speed);
        _crosshair.visible = !isADS;
    }
}
