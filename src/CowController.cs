/*
 * Drives a cow enemy that chases the player with a NavMeshAgent and damages the player on trigger
 * contact at most once every two seconds. Each hit knocks the cow back, flashes it red and lowers
 * its healthbar. Update uses the time since the last hit to run the death roll, hide the bar, fade
 * the tint and restore turning speed. At zero health it waits for the death sound, then die spawns
 * effects and drops and counts the kill. Cows flagged isPolish dance near the player and draw
 * drops from a shared GameController pool.
 */
using FPSCharacterController.Scrips;
using UnityEngine;
using Inventory;
using Object = System.Object;
using Random = UnityEngine.Random;

public class CowController : MonoBehaviour
{

    #region variables
    private readonly Color _damageColor = new Color(1f, 0.5f, 0.5f, 1f);

    private GameObject _player;
    private PlayerHealthManager _playerHealthManager;
    private Material _cowMaterial;
    private const float RandomSpeedChange = 0.5f;
    private float _curHealth;
    private float _lastHitTime;
    private float _lastCowHitPlayerTime;
    private bool _dead;
    private bool _dancing;
    private float _defaultAngularSpeed;


    // Components
    private Animator _animator;

    [SerializeField] private UnityEngine.AI.NavMeshAgent agent;
    [SerializeField] private Healthbar healthbar;
    [SerializeField] private ParticleSystem deathEffect;


    #region cow-spec fields
    [Header("Params")]
    [SerializeField] private float health;
    [SerializeField] private bool isPolish;
    [SerializeField] private float hitDamage;
    [SerializeField] private ItemStack[] drops;
    #endregion

    #region audio
    [Header("Audio")]
    [SerializeField] private AudioClip[] hitSounds;
    [SerializeField] private AudioClip[] deathSounds;
    [SerializeField] private AudioSource audioSource;

    #endregion


    // Animator hashed variables
    private int _velParamHash;
    private int _modeParamHash;
    private int _stateParamHash;

    #endregion

    #region Start & Update
    private void Start()
    {
        // Getting references
        _animator = GetComponent<Animator>();
        _velParamHash = Animator.StringToHash("velocity");
        _stateParamHash = Animator.StringToHash("danceState");
        _modeParamHash = Animator.StringToHash("danceMode");
        _defaultAngularSpeed = agent.angularSpeed;
        _curHealth = health;
        healthbar.gameObject.SetActive(false);
        healthbar.UpdateHealthbar(health, _curHealth);
        _cowMaterial = transform.GetChild(0).GetComponent<Renderer>().material;
        // Starting both timers 100 seconds in the past keeps the first hit and first player
        // contact from being held back by cooldowns or timed effects.
        _lastHitTime = Time.time - 100;
        _lastCowHitPlayerTime = Time.time - 100;
        _player = GameObject.Find("PlayerHolder");
        _playerHealthManager = GameObject.Find("CharacterArms").GetComponent<PlayerHealthManager>();

        // randomize speed
        float s = agent.speed;
        // Example: an agent speed of 3.5 becomes a random value between 3.0 and 4.0.
        agent.speed = Random.Range(s - RandomSpeedChange, s + RandomSpeedChange);
    }

    private void Update()
    {
        // Death timer
        if (_curHealth <= 0)
        {
            agent.enabled = false;
            // Because hit stops updating _lastHitTime once dead, this 0.6 seconds counts from the
            // killing hit, while the cow rolls onto its side around the z axis.
            if (Time.time - _lastHitTime < 0.6f)
            {
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, 0, 90f), Time.deltaTime * 5f);
            }
            else if (!audioSource.isPlaying) // Delays Destroying this gameObject until any deathsound has been played.
            {
                die();
            }
        }

        // Hides the healthbar
        if (Time.time - _lastHitTime > 2f)
        {
            healthbar.gameObject.SetActive(false);
        }

        // Makes the cow red when hit.
        if (Time.time - _lastHitTime < 1f)
        {
            // The lerp factor is the seconds since the hit, so the tint fades from the damage
            // colour to white over one second; 0.5 s after a hit it is halfway.
            _cowMaterial.color = Color.Lerp(_damageColor, Color.white, Time.time - _lastHitTime);
        }

        // If prime -> Go into dance mode in front of player
        if (isPolish && !_dead && agent.enabled && agent.remainingDistance < 15)
        {
            // remainingDistance is measured to the agent's destination, which the chase below sets
            // to the player's position.
            _animator.SetBool(_modeParamHash, true);
        }
        else if (isPolish && !_dead)
        {
            _animator.SetBool(_modeParamHash, false);
        }

        if (!_dancing)
        {
            // Keep moving towards player  (Handles 'running' animation). Intentionally keeps going towards the player when dead.
            if (agent.enabled)
                agent.SetDestination(_player.transform.position);
            // Passing the agent's actual speed to the animator drives the running blend, including
            // the knockback velocity from applyKnockback.
            _animator.SetFloat(_velParamHash, agent.velocity.magnitude);

            // Fixing default values of agent
            if (Time.time - _lastHitTime > 0.3f && (_defaultAngularSpeed - agent.angularSpeed) > 0.1f ||
                (_defaultAngularSpeed - agent.angularSpeed) < -0.1f)
            {
                // Since && binds tighter than ||, the 0.3 second wait after a hit applies only
                // when turning speed is below the default; a value above it is reset at once.
                agent.angularSpeed = _defaultAngularSpeed;
            }
        }

    }

    #endregion

    #region Damaging
    /// <summary>
    /// Inflict damage to _player, when '_player' enters the cows trigger box.
    /// </summary>
    /// <param name="col">Collisionbox of '_player'</param>
    private void OnTriggerStay(Collider col)
    {
        if (col.gameObject.CompareTag("PlayerHolder") && Time.time - _lastCowHitPlayerTime > 2f && !_dead)
        {
            // Damage is scaled by the factor for the current difficulty; for example hitDamage 10
            // with a factor of 1.5 deals 15.
            _playerHealthManager.Damage(hitDamage * GameController.CowDamageFactors[(int)GameController.Difficulty]);
            audioSource.pitch = Random.Range(0.9f, 1.1f);
            audioSource.PlayOneShot(hitSounds[Random.Range(0, hitSounds.Length)]);
            _lastCowHitPlayerTime = Time.time;
        }
    }

    /// <summary>
    /// Expects arr[0] to be a boxed Vector3 direction and arr[1] a boxed float damage; other types
    /// make the casts throw.
    /// </summary>
    private void hit(Object[] arr)
    {
        healthbar.gameObject.SetActive(true);
        if (!_dead)
        {
            // Hits after death still lower health and show the bar but leave the timer alone, so
            // the death roll and die timing are not restarted.
            _lastHitTime = Time.time;
        }

        var direction = (Vector3)arr[0];
        var damage = (float)arr[1];

        // Example: with health 100, a hit of 30 leaves 70 and the bar at 70 of 100; health can go
        // below zero.
        _curHealth -= damage;
        healthbar.UpdateHealthbar(health, _curHealth);

        _cowMaterial.color = _damageColor;

        if (!_dancing)
        {
            applyKnockback(direction);
        }
        
        if (_curHealth <= 0)
        {
            _dead = true;
            gameObject.layer = 9; // Immune layer
            audioSource.PlayOneShot(deathSounds[Random.Range(0, deathSounds.Length)]);
        }
    }

    // Fixing agent bugs after knockback by setting velocity and angular speed
    private void applyKnockback(Vector3 direction)
    {
        // Setting velocity directly pushes the agent along the hit direction, and zero angular
        // speed stops it turning until Update restores the default.
        agent.velocity = direction * 10;
        agent.angularSpeed = 0f;
    }
    #endregion
    private void die()
    {
        Instantiate(deathEffect, transform.position, Quaternion.Euler(-90, 0, 0)).Play();
        // Destroy takes effect at the end of the frame, so transform is still usable for spawning
        // the drops below.
        Destroy(gameObject);
        if (!isPolish && drops.Length != 0)
        {
            // spawn drops
            if (GameController.Difficulty != GameController.DifficultyLevel.Unholy)
            {
                foreach (ItemStack drop in drops)
                {
                    drop.SpawnAt(transform);
                }
            }
        }
        else if (isPolish)
        {
            // Spawn prime cow drops
            if (GameController.PolishCowDrops.Count > 0)
            {
                int randomElement = Random.Range(0, GameController.PolishCowDrops.Count);

                // Removing the chosen entry hands out each pooled drop at most once across all
                // cows; once the pool is empty, drops repeat from polishDrops.
                GameController.PolishCowDrops[randomElement].SpawnAt(transform);
                GameController.PolishCowDrops.RemoveAt(randomElement);
            }
            else
            {
                int randomDrop = Random.Range(0, GameController.Instance.polishDrops.Length);
                GameController.Instance.polishDrops[randomDrop].SpawnAt(transform);
            }


        }
        GameController.incrementCowKillCounter();
        Debug.Log("Cows killed: " + GameController.getCowsKilledCounter());
    }

    public void danceToggle()
    {
        _dancing = !_dancing;
        dance(_dancing);
    }

    private void danceSettings(bool val)
    {
        agent.enabled = !val;
    }

    // Set a random int value for the dancing state, so that we get random moves when the cow dances.
    public void dance(bool val)
    {
        agent.enabled = !val;
        _animator.SetBool(_modeParamHash, val);
        if (val)
        {
            // With integer arguments Random.Range returns 0 to 11, stored as a float for the
            // animator's dance state.
            float state = Random.Range(0, 12);
            _animator.SetFloat(_stateParamHash, state);
        }
    }

    /// <summary>
    /// Shoots a ray in forward direction. Debugs if ray hits player, this.gameObject.
    /// </summary>
    private void lookForPlayer()
    {
        RaycastHit hit;
        if (Physics.Raycast(new Ray(transform.position, transform.forward), out hit, 10) && hit.collider.gameObject == _player)
        {
            Debug.Log("hit player");
        }
    }
}
