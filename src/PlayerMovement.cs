/*
 * Drives a Rigidbody first-person player. Each frame Update refreshes the grounded flag, reads
 * input, clamps speed, picks a MovementState with its speed and sets drag, then applies the water,
 * void, footstep and weapon effects. FixedUpdate applies the movement forces. Grounded comes from
 * a downward raycast, or from a count of trigger overlaps when OnTriggerStay saw a solid collider
 * in the latest physics step. Water and weapon handling run after StateHandler, so their
 * _moveSpeed and drag overrides win for that frame.
 */
using System;
using FPSCharacterController.Scrips;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using Volume = UnityEngine.Rendering.Volume;

public class PlayerMovement : MonoBehaviour {
    /// <summary>
    /// Speed cap and force scale. StateHandler sets it each frame, water and weapon handling may
    /// override it afterwards, and SpeedControll clamps velocity to it.
    /// </summary>
    private float _moveSpeed;

    [Header("Movement")]
    private Rigidbody _rb;

    [SerializeField]
    public float walkSpeed;

    [SerializeField]
    public float sprintSpeed;

    [SerializeField]
    private float groundDrag;

    [SerializeField]
    private AimDownSights aimDownSights;

    [SerializeField]
    private WeaponSystem weaponSystem;

    [Header("Jumping")]
    [SerializeField]
    private float jumpForce;

    [SerializeField]
    private float jumpCooldown;

    [SerializeField]
    private float airMultiplier;

    private bool _readyToJump;
    /// <summary>
    /// Inspector jump force, kept because jumpForce is replaced while underwater and restored on
    /// surfacing.
    /// </summary>
    private float _normalJumForce;

    [Header("Keybindings")]
    [SerializeField]
    private KeyCode jumpKey = KeyCode.Space;

    [SerializeField]
    public KeyCode sprintKey = KeyCode.LeftShift;

    [SerializeField]
    private KeyCode crouchKey = KeyCode.X;

    [Header("Crouching")]
    [SerializeField]
    private float crouchSpeed;

    [SerializeField]
    private float crouchYScale;

    private float _startYScale;

    [Header("Ground Check")]
    [SerializeField]
    private float playerHeight;

    /// <summary>
    /// Number of solid, non-blacklisted colliders inside this object's trigger. Enter adds one and
    /// Exit removes one, using the same test.
    /// </summary>
    private float _overlaps;

    [Header("Slope Handling")]
    [SerializeField]
    private float maxSlopeAngle;

    [SerializeField]
    private float slopeMultiplier;

    private RaycastHit _slopeHit;
    /// <summary>
    /// Set by Jump and cleared by ResetJump after jumpCooldown, so the slope force and the slope
    /// speed clamp don't hold the body on the slope while it leaves it.
    /// </summary>
    private bool _exitingSlope;

    [SerializeField]
    private LayerMask whatIsGround;

    private bool _grounded;
    /// <summary>
    /// OnTriggerStay sets this during a physics step and FixedUpdate clears it. While it is true,
    /// the ground check uses _overlaps instead of the raycast.
    /// </summary>
    private bool _stayGroundedCheck;

    [SerializeField]
    private Transform orientation;

    private float _horizontalInput;
    private float _verticalInput;

    private Vector3 _moveDirection;

    public MovementState state;

    // Footstep Parameters
    [Header("Footstep Parameters")]
    [SerializeField]
    private bool useFootsteps = true;

    [SerializeField]
    private float baseStepSpeed = 0.5f;

    [SerializeField]
    private float crouchStepMultiplier = 1.5f;

    [SerializeField]
    private float sprintStepMultiplier = 0.6f;

    [Header("Water Movement")]
    [SerializeField]
    private GameObject water;

    [SerializeField]
    private float waterMoveSpeed;

    [SerializeField]
    private float waterJumpForce;

    [SerializeField]
    private AudioLowPassFilter audioLowPassFilter;

    [SerializeField]
    private Volume damageVolume;

    private Vignette _vignette;
    private Vignette _damageVignette;
    private Volume _volume;
    /// <summary>
    /// Target for the underwater vignette, which doubles as the air meter. It starts at 0.4 and
    /// grows by 0.075 per second underwater, so it reaches 1 (no air) after 8 seconds.
    /// </summary>
    private float _vignetteIntensity;

    [Header("Void")]
    [SerializeField]
    private PlayerHealthManager playerHealthManager;

    [SerializeField]
    private AudioClip[] grassClips;

    [SerializeField]
    private AudioClip[] dirtClips;

    [SerializeField]
    private AudioClip[] woodClips;

    [SerializeField]
    private AudioClip[] waterClips;

    [SerializeField]
    private AudioClip[] stoneClips;

    private AudioSource _audioSource;
    private float _footstepTimer;
    private TerrainDetector _terrainDetector;
    public static PlayerMovement Instance;

    /// <summary>
    /// Colliders whose name or tag matches here never count as ground contact.
    /// </summary>
    private Func<Collider, bool> _isNotInNameAndTagBlacklist = collider => !collider.name.Contains("FallingMag") &&
        !collider.name.Contains("BulletCasing") &&
        !collider.CompareTag("Cow") &&
        !collider.CompareTag("CowModel") &&
        !collider.CompareTag("CowBody") && !collider.CompareTag("CowHead");

    private bool _crouchKeyPressed;

    /// <summary>
    /// Grows by 0.5 per second underwater, so once air is gone, 10 damage lands every 2 seconds. It
    /// has already passed 1 by the time air runs out, so the first hit is immediate.
    /// </summary>
    private float _damageImpulseTimer;

    private const float RbUnderWaterDrag = 0.0001f;
    private const float CutoffFrequencyMin = 1000;
    private const float CutoffFrequencyMax = 22000;
    /// <summary>
    /// In Hz per second, so the full 1000 to 22000 sweep takes about 0.21 s.
    /// </summary>
    private const float CutoffFrequencySpeed = 100000;
    private const float VignetteIntensitySpeed = 0.075f;
    private const float DamageImpulseTimerSpeed = 0.5f;
    private const float VignetteUnderWaterDefault = 0.4f;

    private bool _isUnderWater;
    /// <summary>
    /// Counts up after a shot. While it is positive, movement is held at walking speed.
    /// </summary>
    private float _interruptionTimer;
    private const float InterruptionTime = 0.5f;

    private void Start() {
        _rb = GetComponent<Rigidbody>();
        // Keeps physics from tipping the body over.
        _rb.freezeRotation = true;

        _readyToJump = true;
        _startYScale = transform.localScale.y;

        _volume = GetComponent<Volume>();
        _volume.profile.TryGet(out _vignette);
        
        damageVolume.profile.TryGet(out _damageVignette);

        _normalJumForce = jumpForce;

        _audioSource = GetComponent<AudioSource>();
        _terrainDetector = new TerrainDetector();

        // Layers 0 and 4 are Unity's built-in Default and Water layers.
        Physics.IgnoreLayerCollision(0, 4);

        // Static access point, overwritten by whichever instance starts last.
        Instance = this;
    }

    private void Update() {
        // Grounded must be known before input, because jumping checks it.
        CreateGroundCheckRaycast();
        MyInput();
        SpeedControll();
        StateHandler();
        // Set before HandleUnderWaterMovement, which replaces it with a tiny drag underwater.
        _rb.drag = ControllGroundedDrag();
        HandleUnderWaterMovement();
        HandleVoid();

        if (useFootsteps) {
            HandleFootsteps();
        }

        // Maps _vignetteIntensity 0.4 to 1 onto a full-to-empty air bar. For example, 0.7 gives 1
        // - 0.3/0.6 = 0.5.
        PlayerHealthManager.UpdateAirBar(1 - ((_vignetteIntensity - VignetteUnderWaterDefault) / 0.6f));
        HandleWeapon();
    }

    private void FixedUpdate() {
        MovePlayer();
        // Cleared after each step's forces. The stay callbacks of the next physics step set it
        // again if contact remains.
        _stayGroundedCheck = false;
    }

    private void MyInput() {
        _horizontalInput = Input.GetAxisRaw("Horizontal");
        _verticalInput = Input.GetAxisRaw("Vertical");

        // A jump needs the button press, ground contact and a finished cooldown. Invoke re-arms it
        // after jumpCooldown seconds.
        if (SettingsController.PlayerInput.actions["Jump"].triggered && _readyToJump && _grounded) {
            _readyToJump = false;

            Jump();

            Invoke(nameof(ResetJump), jumpCooldown);
        }

        // Crouching starts only from Walking. The downward impulse drops the shrunken body to the
        // floor instead of letting it fall from its old height.
        if (SettingsController.PlayerInput.actions["Crouch"].triggered && state == MovementState.Walking) {
            transform.localScale = new Vector3(transform.localScale.x, crouchYScale, transform.localScale.z);
            _rb.AddForce(Vector3.down * 10, ForceMode.Impulse);
        }

        // Release restores full height in any state.
        if (SettingsController.PlayerInput.actions["Crouch"].WasReleasedThisFrame()) {
            transform.localScale = new Vector3(transform.localScale.x, _startYScale, transform.localScale.z);
        }
    }

    /// <summary>
    /// A crouch press from Walking wins first, and holding it keeps Crouching. In Air, _moveSpeed
    /// keeps whatever value it last had on the ground.
    /// </summary>
    private void StateHandler() {
        if (SettingsController.PlayerInput.actions["Crouch"].triggered && state == MovementState.Walking
            || SettingsController.PlayerInput.actions["Crouch"].IsPressed() && state == MovementState.Crouching) {
            state = MovementState.Crouching;
            _moveSpeed = crouchSpeed;
        } else if (_grounded && SettingsController.PlayerInput.actions["Sprint"].IsPressed()) {
            state = MovementState.Sprinting;
            _moveSpeed = sprintSpeed;
        } else if (_grounded) {
            state = MovementState.Walking;
            _moveSpeed = walkSpeed;
        } else {
            state = MovementState.Air;
        }
    }

    private void MovePlayer() {
        // Uses orientation's axes rather than this transform's.
        _moveDirection = orientation.forward * _verticalInput + orientation.right * _horizontalInput;

        if (OnSlope() && !_exitingSlope) {
            // Pushes along the slope plane. The flat force below is still added on top.
            _rb.AddForce(GetSlopeMoveDirection(_moveDirection) * _moveSpeed * slopeMultiplier, ForceMode.Force);

            if (_rb.velocity.y > 0) {
                // With gravity off on slopes, this extra pull keeps upward motion from lifting the
                // body off the surface.
                _rb.AddForce(Vector3.down, ForceMode.Force);
            }
        }

        if (_grounded) {
            // Normalized, so diagonal input is no stronger than straight input. Air force is
            // scaled by airMultiplier.
            _rb.AddForce(_moveDirection.normalized * _moveSpeed * 10f, ForceMode.Force);
        } else {
            _rb.AddForce(_moveDirection.normalized * _moveSpeed * 10f * airMultiplier, ForceMode.Force);
        }

        // Gravity is off only over a detected slope, so the body doesn't slide down it.
        _rb.useGravity = !OnSlope();
    }

    private void SpeedControll() {
        if (OnSlope() && !_exitingSlope) {
            // On a slope the whole 3D velocity is clamped, and the return skips the flat clamp.
            if (_rb.velocity.magnitude > _moveSpeed) {
                _rb.velocity = _rb.velocity.normalized * _moveSpeed;
                return;
            }
        }

        var flatVel = new Vector3(_rb.velocity.x, 0f, _rb.velocity.z);

        // Only horizontal speed is limited, and y is kept. For example, (6, 2, 8) with _moveSpeed
        // 5 becomes (3, 2, 4).
        if (flatVel.magnitude > _moveSpeed) {
            var friction = flatVel.normalized * _moveSpeed;

            _rb.velocity = new Vector3(friction.x, _rb.velocity.y, friction.z);
        }
    }

    public void Jump() {
        _exitingSlope = true;
        // Zeroing vertical speed first makes jump height independent of any current rise or fall.
        _rb.velocity = new Vector3(_rb.velocity.x, 0, _rb.velocity.z);
        _rb.AddForce(transform.up * jumpForce, ForceMode.Impulse);
    }

    public bool OnSlope() {
        // Reaches 0.1 past the feet and has no layer mask. It stores the hit in _slopeHit, which
        // GetSlopeMoveDirection then reads, so OnSlope must run first.
        if (Physics.Raycast(transform.position, Vector3.down, out _slopeHit, playerHeight * 0.5f + 0.1f)) {
            float angle = Vector3.Angle(Vector3.up, _slopeHit.normal);
            // Flat ground (0°) and surfaces at or above maxSlopeAngle don't count as slopes.
            return angle < maxSlopeAngle && angle != 0;
        }

        return false;
    }

    public Vector3 GetSlopeMoveDirection(Vector3 direction) {
        return Vector3.ProjectOnPlane(direction, _slopeHit.normal).normalized;
    }

    private void ResetJump() {
        _readyToJump = true;
        _exitingSlope = false;
    }

    private void CreateGroundCheckRaycast() {
        // Without stay contact in the latest step, the raycast result against whatIsGround
        // replaces the overlap count.
        _grounded = _overlaps > 0;

        if (!_stayGroundedCheck) {
            _grounded =  Physics.Raycast(transform.position, Vector3.down, playerHeight * 0.5f + 0.1f,
                whatIsGround);
        }

        Debug.DrawRay(transform.position, Vector3.down * (playerHeight * 0.5f + 0.1f), Color.red);
    }

    private void OnTriggerEnter(Collider other) {
        var collider = other.GetComponent<Collider>();
        // Only non-trigger colliders outside the blacklist are counted.
        _overlaps += collider && !collider.isTrigger &&
                     _isNotInNameAndTagBlacklist.Invoke(collider)
            ? 1
            : 0;
    }

    private void OnTriggerStay(Collider other) {
        var collider = other.GetComponent<Collider>();
        _stayGroundedCheck |= collider && !collider.isTrigger &&
                             _isNotInNameAndTagBlacklist.Invoke(collider);
    }

    private void OnTriggerExit(Collider other) {
        var collider = other.GetComponent<Collider>();
        _overlaps -= collider && !collider.isTrigger &&
                     _isNotInNameAndTagBlacklist.Invoke(collider)
            ? 1
            : 0;
    }

    private float ControllGroundedDrag() {
        return _grounded ? groundDrag : 0f;
    }

    private void HandleUnderWaterMovement() {
        var underwaterVignette = _damageVignette.intensity.value;
        if (underwaterVignette > 0) {
            // Fades the underwater volume as the damage vignette rises. For example, intensity 0.5
            // gives weight 0.7.
            _volume.weight = 0.2f + (1 - underwaterVignette);
        } else {
            _volume.weight = 1;
        }

        // Underwater means the point 0.26 of playerHeight above the position is below the water
        // object's height.
        if (transform.position.y + playerHeight * 0.26 < water.transform.position.y) {
            _volume.enabled = true;

            if (_grounded) {
                // Only grounded movement gets the water speed. In the air, the previous speed
                // stays.
                _moveSpeed = waterMoveSpeed;
            }

            jumpForce = waterJumpForce;
            _rb.drag = RbUnderWaterDrag;

            if (_vignette.intensity.value < _vignetteIntensity) {
                // The vignette climbs at 1 per second, stopping once it passes the growing target.
                _vignette.intensity.value += Time.deltaTime;
            }

            _vignetteIntensity += Time.deltaTime * VignetteIntensitySpeed;

            if (audioLowPassFilter.cutoffFrequency > CutoffFrequencyMin) {
                audioLowPassFilter.cutoffFrequency -= Time.deltaTime * CutoffFrequencySpeed;
            } else {
                audioLowPassFilter.cutoffFrequency = CutoffFrequencyMin;
            }

            // Damage starts only once air is empty, and is then paced by the impulse timer.
            if (_vignetteIntensity >= 1 && _damageImpulseTimer >= 1) {
                playerHealthManager.Damage(10);
                _damageImpulseTimer = 0;
            }

            _damageImpulseTimer += Time.deltaTime * DamageImpulseTimerSpeed;


            _isUnderWater = true;
        } else {
            _isUnderWater = false;
            // Surfacing restores the normal jump, refills air at once and resets the damage
            // pacing.
            jumpForce = _normalJumForce;

            if (_vignette.intensity.value > 0) {
                _vignette.intensity.value -= Time.deltaTime;
            }

            _vignetteIntensity = VignetteUnderWaterDefault;
            _damageImpulseTimer = 0;

            _volume.enabled = false;

            if (audioLowPassFilter.cutoffFrequency < CutoffFrequencyMax) {
                audioLowPassFilter.cutoffFrequency += Time.deltaTime * CutoffFrequencySpeed;
            } else {
                audioLowPassFilter.cutoffFrequency = CutoffFrequencyMax;
            }
        }
    }

    private void HandleVoid() {
        // Runs every frame, so Kill is called each frame the player stays below y = 0.
        if (transform.position.y < 0) {
            Debug.Log("Player died in void!");
            playerHealthManager.Kill();
        }
    }

    private void HandleFootsteps() {
        // No steps while the jump cooldown runs.
        if (!_readyToJump) {
            return;
        }

        if (_horizontalInput == 0 && _verticalInput == 0) {
            return;
        }

        _footstepTimer -= Time.deltaTime;

        if (_footstepTimer <= 0) {
            // Casts from one unit above the position. RaycastAll returns hits in no set order, so
            // they are sorted nearest first.
            var hits = Physics.RaycastAll(transform.position + Vector3.up, Vector3.down, 5f);

            Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));

            // The nearest hit is always skipped, so at least two hits are needed.
            if (hits.Length > 1) {
                _audioSource.pitch = UnityEngine.Random.Range(0.8f, 1.2f);

                var surface = 1;

                // If a third hit exists and the second isn't tagged Footsteps, the third picks the
                // sound.
                if (hits.Length > 2 && !hits[1].collider.tag.Contains("Footsteps")) {
                    surface = 2;
                }

                switch (hits[surface].collider.tag) {
                    case "Footsteps/Terrain":
                        // Texture index 0 plays grass, 1 plays dirt and 2 plays stone. Any other
                        // index is silent.
                        switch (_terrainDetector.GetActiveTerrainTextureIdx(transform.position)) {
                            case 0:
                                _audioSource.PlayOneShot(grassClips[UnityEngine.Random.Range(0, grassClips.Length)]);
                                break;
                            case 1:
                                _audioSource.PlayOneShot(dirtClips[UnityEngine.Random.Range(0, dirtClips.Length)]);
                                break;
                            case 2:
                                _audioSource.PlayOneShot(stoneClips[
                                    UnityEngine.Random.Range(0, stoneClips.Length)]);
                                break;
                        }

                        break;

                    case "Footsteps/Wood":
                        _audioSource.PlayOneShot(woodClips[UnityEngine.Random.Range(0, woodClips.Length)]);
                        break;

                    case "Footsteps/Water":
                        _audioSource.PlayOneShot(waterClips[UnityEngine.Random.Range(0, waterClips.Length)]);
                        break;

                    case "Footsteps/Stone":
                        _audioSource.PlayOneShot(stoneClips[UnityEngine.Random.Range(0, stoneClips.Length)]);
                        break;

                    case "Footsteps/Dirt":
                        _audioSource.PlayOneShot(dirtClips[UnityEngine.Random.Range(0, dirtClips.Length)]);
                        break;
                }
            }

            // Reset even when no clip played. With the defaults, a walk step comes every 0.5 s, a
            // crouch step every 0.75 s and a sprint step every 0.3 s.
            _footstepTimer = GetCurrentOffset;
        }
    }

    public bool shootingStop;

    private void HandleWeapon() {
        // Underwater, shooting doesn't slow movement and the interruption timer is frozen.
        if (_isUnderWater) {
            return;
        }

        if (weaponSystem.isShooting) {
            shootingStop = true;
        }

        // Overrides StateHandler for this frame, even in the air. FixedUpdate then moves at
        // walking speed.
        if (aimDownSights.isADS || _interruptionTimer > 0) {
            _moveSpeed = walkSpeed;
            state = MovementState.Walking;
        }

        if (shootingStop) {
            // A shot starts the 0.5 s slowdown. Shooting again after the reset starts a new one.
            _interruptionTimer += Time.deltaTime;
        }

        if (_interruptionTimer >= InterruptionTime) {
            _interruptionTimer = 0;
            shootingStop = false;
        }
    }

    private float GetCurrentOffset =>
        state switch {
            MovementState.Crouching => baseStepSpeed * crouchStepMultiplier,
            MovementState.Sprinting => baseStepSpeed * sprintStepMultiplier,
            _ => baseStepSpeed
        };

    public enum MovementState {
        Crouching,
        Walking,
        Sprinting,
        Air,
    }
}
