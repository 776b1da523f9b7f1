/*
 * Spawns mobs near its position for one round. StartSpawning, called by GameController, sets how
 * many to spawn and how often. Update then spawns one per interval until the count runs out and
 * marks the spawner inactive. At most one spawn per round can use the second prefab.
 */
using UnityEngine;

using Random = UnityEngine.Random;

public class MobSpawner : MonoBehaviour
{

    [SerializeField] private GameObject[] mobs;

    [SerializeField] private float startSpawnTime = 5f;
    [SerializeField] private float spawnRadius = 3f;
    [SerializeField] private int startMobSpawnAmount = 5;

    private float _spawnTime;
    private int _mobSpawnAmount;
    private bool _active;

    private float _lastSpawnTime;
    private bool _spawnOnePolish;

    // Start is called before the first frame update
    void Start()
    {
        _spawnTime = startSpawnTime;
        _mobSpawnAmount = startMobSpawnAmount;
    }

    // Update is called once per frame
    void Update()
    {
        if (_active && Time.time > _lastSpawnTime + _spawnTime)
        {
            _lastSpawnTime = Time.time;
            // The chance is 1 in the remaining count, so the special mob appears at the latest on
            // the last spawn, where Range(0, 1) returns 0.
            if (_spawnOnePolish && Random.Range(0, _mobSpawnAmount) == 0)
            {
                _spawnOnePolish = false;
                SpawnMob(mobs[1]);
            }
            else
            {
                SpawnMob(mobs[0]);
            }

            if (_mobSpawnAmount <= 0)
            {
                _active = false;
            }
        }
    }

    private void SpawnMob(GameObject m)
    {
        Vector3 loc = transform.position + Random.insideUnitSphere * spawnRadius;

        // Drops the point from height 500 onto whatever lies below; if nothing is hit, the random
        // sphere point is kept.
        if (Physics.Raycast(new Ray(new Vector3(loc.x, 500f, loc.z), Vector3.down), out RaycastHit hit))
        {
            loc = hit.point;
        }

        GameObject c = Instantiate(m, loc, Quaternion.identity);
        if (GameController._tutorialStateVar == 1)
        {
            c.transform.GetChild(0).gameObject.layer = GameController.outlineLayer;
            GameController.AddOutline(c.transform.GetChild(0).gameObject);
        }

        _mobSpawnAmount--;
    }

    public void StartSpawning(int roundNumber, int difficulty, int spawnersAmount, bool spawnPolish)
    {
        if (GameController.Difficulty == GameController.DifficultyLevel.Unholy)
        {
            // Unholy counts 20 rounds ahead in both formulas below.
            roundNumber += 20;
        }
        
        _spawnOnePolish = spawnPolish;
        // Round 2 on Medium with start 5 and 2 spawners gives 2·ln2·0.8 ≈ 1.1, truncated to 1, so
        // (5+1)/2 = 3 mobs. Round 1 gives only 5 / spawners, since ln 1 is 0.
        _mobSpawnAmount = (startMobSpawnAmount + (int) (roundNumber * Mathf.Log(roundNumber) * GameController.mobSpawnAmountDifFactors[difficulty])) / spawnersAmount;
        // The interval is 5 s divided by factor^round, for example 5/1.03² ≈ 4.7 s on Medium in
        // round 2.
        _spawnTime = 5f / Mathf.Pow(GameController.spawnTimeDifFactors[difficulty], roundNumber) ;
        _lastSpawnTime = Time.time;
        _active = true;
    }

    public bool isActive()
    {
        return _active;
    }

    public void deactivate()
    {
        _active = false;
    }
}
