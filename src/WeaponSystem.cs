/*
 * Runs a first-person gun each frame: reads input to decide whether it may fire, reload or change
 * fire mode, casts a ray for hits, and drives arm and rifle animators, sounds and the ammo label.
 * MyInput computes isShooting and _isReloading, which Shot, Reload and ReloadChamber act on in the
 * same Update. Reload and chamber animations are entered by setting both animator integers to
 * nonzero values, which blocks input while they stay nonzero; FinishReloading and
 * ResetReloadChamberAnim set them back to 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;
using Random = UnityEngine.Random;

public class WeaponSystem : MonoBehaviour {

    enum FireMode {
        SingleFire,
        BurstFire,
        FullAutoFire
    }
    
    [Header("Ammo Values")]
    [SerializeField] private int magCapacity;
    [SerializeField] public int _ammoLeft;
    /// <summary>
    /// Rounds in the magazine; ReloadAmmo can raise it to magCapacity + 1 when a round stays
    /// chambered.
    /// </summary>
    private int _curAmmoCount;
    
    /// <summary>
    /// A reserve above this counts as unlimited: it shows as ∞ and reloads never draw it down.
    /// </summary>
    private const int AmmoInfinityThreshold = 1000000;
    
    [Header("Weapon Properties")]
    [SerializeField] private GameObject muzzle;
    [SerializeField] private Transform bulletSpawner;
    [SerializeField] private GameObject bulletObj;
    [SerializeField] private GameObject weapon;
    [SerializeField] private Transform fpsCamera;
    [SerializeField] private GameObject backupMag;
    [SerializeField] private ProceduralRecoil _recoil;
    [SerializeField] private ProceduralRecoil _recoilWeapon;
    [SerializeField] private string name;
    
    [Header("Fire Properties")]
    [SerializeField] private float fireRate;
    [SerializeField] private bool hasSingleFire = true;
    [SerializeField] private bool hasBurstFire;
    [SerializeField] private int bulletsPerBurst;
    [SerializeField] private bool hasFullAutoFire;
    [SerializeField] private FireMode curFireMode;
    [SerializeField] private bool hasReloadBetweenShoots;

    [Header("Keybinding")]
    [SerializeField] private KeyCode shootingKey = KeyCode.Mouse0;
    [SerializeField] private KeyCode reloadingKey = KeyCode.R;
    [SerializeField] private KeyCode fireModeKey = KeyCode.F;

    [Header("Audio")]
    [SerializeField] private AudioClip shot;
    [SerializeField] private AudioClip ejectRound;
    [SerializeField] private AudioClip reloadNormal;
    [SerializeField] private AudioClip reloadEmpty;
    [SerializeField] private AudioClip fireModeChange;
    
    private AudioSource _audioSource;
    
    /// <summary>
    /// Recomputed every frame in CheckCanShoot; true means a shot fires this frame.
    /// </summary>
    public bool isShooting;

    private bool _isReloading;
    private bool _isAutoReloading;
    private bool _isBetweenReloading;

    /// <summary>
    /// Shots since the trigger was last released; single and burst modes use it to stop firing
    /// while Shoot stays held.
    /// </summary>
    private int _bulletsSinceLastFireModeBlock;

    private float _timeSinceLastShot;

    private Animator _armsAnimator;
    private Animator _rifleAnimator;
    private int _armsStateHashVal;
    
    private UIDocument _uiDocument;
    private Label _weaponText;
    private Label _ammoText;

    private int _layerMask;
    
    private void Start() {
        _armsAnimator = GetComponent<Animator>();
        _rifleAnimator = weapon.GetComponent<Animator>();

        _uiDocument = GetComponent<UIDocument>();
        _audioSource = GetComponent<AudioSource>();
        
        var root = _uiDocument.rootVisualElement;
        _armsStateHashVal = Animator.StringToHash("armsState"); 
        _weaponText = root.Q<Label>("WeaponName");
        _ammoText = root.Q<Label>("AmmoCounter");
        
        InitWeaponStats();

        _layerMask = ~LayerMask.GetMask(  "Water");
    }
    
    /// <summary>
    /// MyInput sets the flags first; Shot, Reload and ReloadChamber then read them in the same
    /// frame.
    /// </summary>
    private void Update() {
        MyInput();
        Shot();
        Reload();
        ReloadChamber();

        _ammoText.text = _curAmmoCount + "/" + (_ammoLeft > AmmoInfinityThreshold ? "∞" : _ammoLeft.ToString());
    }

    private void MyInput() {
        // Both animator states at 0 mean idle; any reload or chamber state blocks shooting,
        // reloading and mode changes.
        bool animStatesFinished = _armsAnimator.GetInteger(_armsStateHashVal) == 0 && _rifleAnimator.GetInteger("rifleState") == 0;
        CheckCanShoot(animStatesFinished);
        CheckCanReload(animStatesFinished);
        CheckForFireModeSwitch(animStatesFinished);
    }

    private void CheckCanShoot(bool animStatesFinished) {
        bool ammoEnough = _curAmmoCount > 0;
        // fireRate is rounds per minute: 600 gives a minimum gap of 1 / 10 = 0.1 s. At 0 the gap
        // is infinite and the gun never fires.
        bool fireRateSpec = _timeSinceLastShot > 1 / (fireRate / 60);
        
        bool canShootInFireMode = false;

        switch (curFireMode) {
            case FireMode.SingleFire:
                // After one shot the counter is 1, so single fire waits until Shoot is released
                // before resetting it.
                if (_bulletsSinceLastFireModeBlock <= 0) {
                    canShootInFireMode = true;
                }
                else if (_bulletsSinceLastFireModeBlock > 0 && !SettingsController.PlayerInput.actions["Shoot"].IsPressed()) {
                    _bulletsSinceLastFireModeBlock = 0;
                    canShootInFireMode = true;
                }
                break;
            
            case FireMode.BurstFire:
                // With bulletsPerBurst 3, shots 0 to 2 fire while held; the fourth needs a release
                // first.
                if (_bulletsSinceLastFireModeBlock < bulletsPerBurst) {
                    canShootInFireMode = true;
                }
                else if (_bulletsSinceLastFireModeBlock >= bulletsPerBurst && !SettingsController.PlayerInput.actions["Shoot"].IsPressed()) {
                    _bulletsSinceLastFireModeBlock = 0;
                    canShootInFireMode = true;
                }
                break;
            
            case FireMode.FullAutoFire:
                _bulletsSinceLastFireModeBlock = 0;
                canShootInFireMode = true;
                break;
        }

        isShooting = !_isReloading && !_isBetweenReloading && SettingsController.PlayerInput.actions["Shoot"].IsPressed() && ammoEnough && fireRateSpec && animStatesFinished && canShootInFireMode;
    }

    private void CheckCanReload(bool animStatesFinished) {
        // Reloading is refused only at magCapacity + 1, so a full magazine can still take the
        // extra chambered round.
        bool bulletNotAdded = _curAmmoCount != magCapacity + 1;
        bool ammoInStorage = _ammoLeft > 0;

        bool ammoAddEnabled = !isShooting && !_isBetweenReloading && !_isAutoReloading && animStatesFinished && bulletNotAdded && ammoInStorage;

        // Holding Reload sets this only for one frame, since Reload then sets the animator states
        // and animStatesFinished turns false.
        _isReloading = SettingsController.PlayerInput.actions["Reload"].IsPressed() && ammoAddEnabled;

        // An empty magazine reloads by itself after 0.1 s; _isAutoReloading stops it being queued
        // again on later frames.
        if (_curAmmoCount <= 0 && ammoAddEnabled) {
            _isAutoReloading = true;
            Invoke(nameof(DelayedAutoReload), 0.1f);
        }
    }

    private void CheckForFireModeSwitch(bool animStatesFinished) {
        if (animStatesFinished && SettingsController.PlayerInput.actions["FireMode"].WasPressedThisFrame()) {
            // The mode-change sound plays whenever more than one mode is enabled, even if the mode
            // does not change.
            var activeFireModes = new[] { hasSingleFire, hasBurstFire, hasFullAutoFire }.Count(mode => mode);
            if (activeFireModes > 1) {
                _audioSource.PlayOneShot(fireModeChange);    
            }
            
            // Single goes to full auto when available, otherwise to burst; full auto goes to
            // burst; every other case falls back to single if enabled. Weapons that reload between
            // shots always land on single here.
            if (curFireMode == FireMode.SingleFire && hasFullAutoFire && !hasReloadBetweenShoots) {
                curFireMode = FireMode.FullAutoFire;
                return;
            }

            if (curFireMode == FireMode.SingleFire && hasBurstFire && !hasFullAutoFire && !hasReloadBetweenShoots) {
                curFireMode = FireMode.BurstFire;
                return;
            }
            
            if (curFireMode == FireMode.FullAutoFire && hasBurstFire) {
                curFireMode = FireMode.BurstFire;
                return;
            }
            
            if (hasSingleFire) {    
                curFireMode = FireMode.SingleFire;
            }
        }
    }

    private void DelayedAutoReload() {
        _armsAnimator.SetInteger(_armsStateHashVal, 2);
        _rifleAnimator.SetInteger("rifleState", 2);
        _audioSource.PlayOneShot(reloadEmpty);
    }
    
    private void Shot() {
        _timeSinceLastShot += Time.deltaTime;
        
        if (isShooting) {
            // RaycastAll returns hits in no set order, so they are sorted nearest first except on
            // Unholy difficulty.
            var raycasts = Physics.RaycastAll(fpsCamera.position, fpsCamera.forward, Mathf.Infinity, _layerMask);
            if (GameController.Difficulty != GameController.DifficultyLevel.Unholy) {
                Array.Sort(raycasts, (a, b) => a.distance.CompareTo(b.distance));
            }

            int skipCount = 0;
            int lastAffectedGameObjectInstanceId = -1;
            foreach (var hit in raycasts) {
                // Only hits whose collider has a parent count, and a hit is skipped when its
                // parent is the one just affected, so several colliders of one body in a row count
                // once.
                if (hit.collider.gameObject.transform.parent && hit.collider.gameObject.transform.parent.gameObject.GetInstanceID() != lastAffectedGameObjectInstanceId) {
                    if (hit.collider.gameObject.transform.parent.gameObject.layer == 8) {
                        // The parent is sent the shot direction and damage: 120 for a CowHead
                        // tagged collider, 60 otherwise.
                        hit.collider.gameObject.transform.parent.SendMessage("hit", new object[]{ fpsCamera.forward, hit.collider.gameObject.tag.Equals("CowHead") ? 120f : 60f});
                        skipCount++;
                        lastAffectedGameObjectInstanceId = hit.collider.gameObject.transform.parent.gameObject.GetInstanceID();
                    }
                    
                    // Below Unholy the ray stops after two affected targets; on Unholy it passes
                    // through all of them.
                    if (GameController.Difficulty != GameController.DifficultyLevel.Unholy && skipCount >= 2) {
                        break;
                    }
                }
            }

            _audioSource.pitch = Random.Range(0.8f, 1.2f);
            _audioSource.PlayOneShot(shot, 2);
            
            // The chamber animation is requested only when a round will remain after this shot.
            if (hasReloadBetweenShoots && _curAmmoCount > 1) {
                _isBetweenReloading = true;
            }

            _recoil.RecoilFire();
            _recoilWeapon.RecoilFire();

            if (!hasReloadBetweenShoots) {
                SpawnBullet();
            }
            
            _curAmmoCount--;
            _timeSinceLastShot = 0;
            _bulletsSinceLastFireModeBlock++;
        }
    }

    private void Reload() {
        if (_isReloading) {
            // Runs on the single frame _isReloading is true: state 2 for an empty reload, state 1
            // with sound otherwise.
            if (_curAmmoCount <= 0) {
                _armsAnimator.SetInteger(_armsStateHashVal, 2);
                _rifleAnimator.SetInteger("rifleState", 2);
            }
            else {
                _armsAnimator.SetInteger(_armsStateHashVal, 1);
                _rifleAnimator.SetInteger("rifleState", 1);
                _audioSource.PlayOneShot(reloadNormal);
            }
        }
    }
    
    private void ReloadChamber() {
        // Runs in the same frame as the shot, since Shot does not clear isShooting.
        if (isShooting && _isBetweenReloading) {
            _armsAnimator.SetInteger(_armsStateHashVal, 3);
            _rifleAnimator.SetInteger("rifleState", 3);
            _audioSource.PlayOneShot(ejectRound, 2);
        }
    }

    private void InitWeaponStats() {
        // Each stat array is indexed by the difficulty's enum value.
        magCapacity = GameController.WeaponStats.Capacity[(int)GameController.Difficulty];
        fireRate = GameController.WeaponStats.FireRate[(int)GameController.Difficulty];
        _ammoLeft = GameController.WeaponStats.AmmoAmount[(int)GameController.Difficulty];
        hasFullAutoFire = GameController.WeaponStats.HasFullAuto[(int)GameController.Difficulty];

        hasReloadBetweenShoots = !hasFullAutoFire;
        
        _curAmmoCount = magCapacity;

        _weaponText.text = name;

        if (hasFullAutoFire) {
            curFireMode = FireMode.FullAutoFire;
            return;
        }
        
        if (hasBurstFire) {
            curFireMode = FireMode.BurstFire;
            return;
        }
        
        curFireMode = FireMode.SingleFire;
    }
    
    private void ReloadAmmo() {
        var wasAmmoLeft = _curAmmoCount > 0;
        
        // Example: capacity 30, 10 loaded and 100 in reserve loads 20, leaving 30 and 80; a round
        // was left, so one more goes in, giving 31 and 79. From empty it stops at 30 and 70.
        var ammoAmountToReload = Math.Min(magCapacity - _curAmmoCount, _ammoLeft);

        _curAmmoCount += ammoAmountToReload;

        if (_ammoLeft < AmmoInfinityThreshold) {
            _ammoLeft -= ammoAmountToReload;
        }

        if (wasAmmoLeft && _ammoLeft > 0) {
            _curAmmoCount++;
            if (_ammoLeft < AmmoInfinityThreshold) {
                _ammoLeft--;
            }
        }
    }
    
    /// <summary>
    /// Clears both reload flags and returns the animators to idle, which reopens input.
    /// </summary>
    private void FinishReloading() {
        _armsAnimator.SetInteger(_armsStateHashVal, 0);
        _rifleAnimator.SetInteger("rifleState", 0);
        _isReloading = false;
        _isAutoReloading = false;
    }
    
    private void ResetReloadChamberAnim() {
        _armsAnimator.SetInteger(_armsStateHashVal, 0);
        _rifleAnimator.SetInteger("rifleState", 0);
        _isBetweenReloading = false;
    }

    /// <summary>
    /// Clears the reload flags but leaves the animator states as they are.
    /// </summary>
    private void ResetAllAnims() {
        _isReloading = false;
        _isAutoReloading = false;
        _isBetweenReloading = false;
    }

    private void HideBackupMag() {
        backupMag.SetActive(false);
    }

    private void ShowBackupMag() {
        backupMag.SetActive(true);
    }

    private void SpawnBullet() {
        // The casing is spawned as a child of bulletSpawner.
        var bullet = Instantiate(bulletObj, bulletSpawner);
        StartCoroutine(Wait(3, bullet));
    }
    
    /// <summary>
    /// Activates the casing, kicks it backward and upward in its own space, and destroys it after
    /// secs seconds.
    /// </summary>
    private IEnumerator Wait(int secs, GameObject bullet)
    {
        bullet.SetActive(true);
        bullet.GetComponent<Rigidbody>().AddRelativeForce(Vector3.back * 2.5f + Vector3.up * 1.5f, ForceMode.Impulse);
        yield return new WaitForSeconds(secs);
        Destroy(bullet);
    }
}
