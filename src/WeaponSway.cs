/*
 * Moves and tilts a first-person weapon in local space: mouse look pushes it the opposite way,
 * movement makes it bob, and sprinting swings it into a separate pose. Each LateUpdate reads
 * input, rescales the limits for aiming, computes offsets into private fields, then blends the
 * transform toward them. Start must run first, since the limits are rebuilt every frame from the
 * copies it takes.
 */
using UnityEngine;

public class WeaponSway : MonoBehaviour {
   
    [Header("Settings")]
    [SerializeField]
    private Vector3 offsetVector = new Vector3(0, 1.71f, -0.12f);
    [SerializeField]
    private bool sway = true;
    [SerializeField]
    private bool swayRotation = true;
    [SerializeField]
    private bool bobOffset = true;
    [SerializeField]
    private bool bobSway = true;

    [Header("External References")]
    [SerializeField]
    private PlayerMovement playerMovement;
    [SerializeField]
    private AimDownSights ads;
    [SerializeField]
    private Rigidbody rb;
    private Vector3 _swayPos, _swayEulerRot;

    [Header("Sway")]
    [SerializeField]
    private float step = 0.01f;
    [SerializeField]
    private float maxStepDistance = 0.06f;

    [Header("Sway Rotation")]
    [SerializeField]
    private float rotationStep = 4f;
    [SerializeField]
    private float maxRotationStep = 5f;

    [Header("Bobbing")]
    [SerializeField]
    private float speedCurve;
    private float _curveSin => Mathf.Sin(speedCurve);
    private float _curveCos => Mathf.Cos(speedCurve);

    [SerializeField]
    private Vector3 travelLimit = Vector3.one * 0.025f;
    [SerializeField]
    private Vector3 bobLimit = Vector3.one * 0.01f;
    [SerializeField]
    private float bobExaggeration;
    private Vector3 _bobPosition;

    [Header("Bob Rotation")]
    [SerializeField]
    private Vector3 multiplier;
    private Vector3 _bobEulerRotation;

    [SerializeField]
    private Vector3 _sprintOffsetPos = new Vector3(0.2f, 0, -0.2f);
    [SerializeField]
    private Vector3 _sprintOffsetRot = new Vector3(15.5f, 310.06f, 2.640001f);

    private Vector2 _walkInput;
    private Vector2 _lookInput;

    /// <summary>
    /// Copies taken in Start; CheckMovementState restores or scales the live values from these each
    /// frame, so changes such as the sprint doubling of bobLimit.y never add up over frames.
    /// </summary>
    private float _stepStartValue;
    private float _maxStepDistanceStartValue;
    private float _rotationStepStartValue;
    private float _maxRotationStepStartValue;
    private float _bobExaggerationStartValue;
    private Vector3 _travelLimitStartValue;
    private Vector3 _bobLimitStartValues;

    /// <summary>
    /// Lerp and Slerp rates per second; multiplied by deltaTime they give the fraction of the
    /// remaining gap closed each frame.
    /// </summary>
    private float _smooth = 10f, _smoothRot = 12f;

    private float _floatingTime;
    private float _movementStateTolerance = 0.5f;
    private float _floatingTimeCheckForSprinting;
    private float _sprintingTolerance = 0.3f;

    private Quaternion _startQuaternion;

    private void Start() {
        _stepStartValue = step;
        _maxStepDistanceStartValue = maxStepDistance;
        _rotationStepStartValue = rotationStep;
        _maxRotationStepStartValue = maxRotationStep;
        _travelLimitStartValue = travelLimit;
        _bobLimitStartValues = bobLimit;
        _bobExaggerationStartValue = bobExaggeration;
        _startQuaternion = transform.localRotation;
    }

    /// <summary>
    /// Input and limits are settled before the offsets are computed, and all offsets are ready
    /// before the transform is written.
    /// </summary>
    private void LateUpdate() {
        GetInput();
        CheckMovementState();
        Sway();
        SwayRotation();
        BobOffset();
        BobRotation();
        ComposePositionRotation();
    }

    private void GetInput() {
        _walkInput.x      = Input.GetAxis("Horizontal");
        _walkInput.y      = Input.GetAxis("Vertical");
        _walkInput        = _walkInput.normalized;

        _lookInput.x      = Input.GetAxis("Mouse X");
        _lookInput.y      = Input.GetAxis("Mouse Y");
    }

    /// <summary>
    /// When aiming, halves most limits and cuts sideways travel to a third; otherwise restores the
    /// Start values. With travelLimit.x 0.025, aiming gives about 0.0083.
    /// </summary>
    private void CheckMovementState() {
        if (ads.isADS) {
            step = _stepStartValue / 2;
            maxStepDistance = _maxStepDistanceStartValue / 2;
            rotationStep = _rotationStepStartValue / 2;
            maxRotationStep = _maxRotationStepStartValue / 2;
            travelLimit.x = _travelLimitStartValue.x / 3;
            travelLimit.y = _travelLimitStartValue.y / 2;
            travelLimit.z = _travelLimitStartValue.z / 2;
            bobLimit = _bobLimitStartValues / 2;
            bobExaggeration = _bobExaggerationStartValue / 2;
            return;
        }

        step = _stepStartValue;
        maxStepDistance = _maxStepDistanceStartValue;
        rotationStep = _rotationStepStartValue;
        maxRotationStep = _maxRotationStepStartValue;
        travelLimit = _travelLimitStartValue;
        bobLimit = _bobLimitStartValues;
        bobExaggeration = _bobExaggerationStartValue;
    }

    private void Sway() {
        if (!sway) {
            _swayPos = Vector3.zero;
            return;
        }
        
        // Moving the mouse right pushes the weapon left. With step 0.01 and Mouse X 10 the x
        // offset is -0.1, clamped to -0.06.
        Vector3 invertLook = _lookInput * -step;
        invertLook.x = Mathf.Clamp(invertLook.x, -maxStepDistance, maxStepDistance);
        invertLook.y = Mathf.Clamp(invertLook.y, -maxStepDistance, maxStepDistance);

        _swayPos = invertLook - offsetVector;
    }

    private void SwayRotation() {
        if (!swayRotation) {
            _swayEulerRot = Vector3.zero;
            return;
        }
        
        Vector2 invertLook = _lookInput * -rotationStep;
        invertLook.x = Mathf.Clamp(invertLook.x, -maxRotationStep, maxRotationStep);
        invertLook.y = Mathf.Clamp(invertLook.y, -maxRotationStep, maxRotationStep);
        // Vertical mouse drives pitch, while horizontal mouse drives both yaw and roll. With
        // rotationStep 4, Mouse X 2 gives -8, clamped to -5 degrees.
        _swayEulerRot = new Vector3(invertLook.y, invertLook.x, invertLook.x);
    }

    private void BobOffset() {
        if (playerMovement.state == PlayerMovement.MovementState.Air) {
            _floatingTime += Time.deltaTime;
            if (_floatingTime > _movementStateTolerance) {
                _floatingTime = _movementStateTolerance; 
            }
        }
        else {
            _floatingTime = 0;
        }
        
        // Sprint counts as held only above 0.5 speed with the Sprint action pressed; then the
        // sprint timer resets and vertical bob doubles for this frame.
        if (!(rb.velocity.magnitude > 0.5f && SettingsController.PlayerInput.actions["Sprint"].IsPressed())) {
            _floatingTimeCheckForSprinting += Time.deltaTime;
            if (_floatingTimeCheckForSprinting > _sprintingTolerance) {
                _floatingTimeCheckForSprinting = _sprintingTolerance;
            }
        }
        else {
            _floatingTimeCheckForSprinting = 0;
            bobLimit.y *= 2;
        }
        
        // True on the ground and for the first 0.5 s in the air; once the air timer reaches its
        // cap, the phase advances at a fixed rate and the cosine sway on x stops.
        bool isFloating = _floatingTime < _movementStateTolerance;
        // The phase advances by speed times bobExaggeration per second while isFloating, by 1 per
        // second otherwise, plus 0.01 every frame; it wraps to 0 at 100.
        speedCurve += Time.deltaTime * (isFloating ? rb.velocity.magnitude * bobExaggeration : 1) + .01f;
        if (speedCurve >= 100) {
            speedCurve = 0;
        }
        
        // The serialized toggle is overwritten here, so bob runs whenever the body moves at all.
        bobOffset = rb.velocity != Vector3.zero;
        if (!bobOffset) {
            _bobPosition = Vector3.zero;
            return;
        }

        _bobPosition.x = _curveCos * bobLimit.x * (isFloating ? 1 : 0) - _walkInput.x * travelLimit.x;
        _bobPosition.y = _curveSin * bobLimit.y - rb.velocity.y * bobLimit.y;
        _bobPosition.z = -(_walkInput.y * travelLimit.z);
    }

    private void BobRotation() {
        if (!bobSway) {
            _bobEulerRotation = Vector3.zero;
            return;
        }
        // Pitch swings at twice the phase rate, at half amplitude when there is no walk input; yaw
        // and roll are zero without input, and roll follows sideways input.
        _bobEulerRotation.x = _walkInput != Vector2.zero ? multiplier.x * Mathf.Sin(2 * speedCurve) : multiplier.x * (Mathf.Sin(2 * speedCurve) / 2);
        _bobEulerRotation.y = _walkInput != Vector2.zero ? multiplier.y * _curveCos : 0;
        _bobEulerRotation.z = _walkInput != Vector2.zero ? multiplier.z * _curveCos * _walkInput.x : 0;
    }

    private void ComposePositionRotation() {
        // The sprint pose needs sprint registered within the last 0.3 s, any movement, and no
        // aiming or shooting stop.
        bool sprinting = _floatingTimeCheckForSprinting < _sprintingTolerance
                         && rb.velocity.magnitude > 0.01f 
                         && SettingsController.PlayerInput.actions["Sprint"].IsPressed()
                         && !ads.isADS 
                         && !playerMovement.shootingStop;

        Vector3 sprintingOffsetVector = Vector3.zero;

        if (sprinting) {
            sprintingOffsetVector = _sprintOffsetPos;
        }
        
        // At 60 fps, deltaTime 1/60 times 10 moves the weapon about a sixth of the way to its
        // target each frame.
        transform.localPosition = Vector3.Lerp(transform.localPosition, _swayPos + _bobPosition + sprintingOffsetVector, Time.deltaTime * _smooth);
        transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(_swayEulerRot) * Quaternion.Euler(_bobEulerRotation), Time.deltaTime * _smoothRot);

        
        if (sprinting) {
            // counterSprint climbs toward 1 faster at higher speed, blending into the sprint pose.
            transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.Euler(_sprintOffsetRot), counterSprint);
            // At speed 10 the blend grows 0.05 per frame and reaches 1 after 20 frames; once full,
            // counterNormal resets so leaving sprint plays the return blend.
            if (counterSprint < 1) {
                counterSprint += 0.05f * (rb.velocity.magnitude / 10);
            } else {
                counterNormal = 0;
            }
        }
        else {
            if (counterNormal < 1) {
                // Overrides the Slerp result with a blend from the sprint pose back to the rest
                // rotation, finished in 20 frames.
                transform.localRotation = Quaternion.Lerp(Quaternion.Euler(_sprintOffsetRot), _startQuaternion, counterNormal);
                counterNormal += 0.05f;
                // Resetting counterSprint late in the return makes the next sprint start its blend
                // from zero.
                if (counterNormal >= 0.8f) {
                    counterSprint = 0;
                }
            }
        }
    }

    private float counterSprint;
    /// <summary>
    /// Starts at 1 so no return blend plays before the first sprint.
    /// </summary>
    private float counterNormal = 1;
}
