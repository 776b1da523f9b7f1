/*
 * Runs the wave loop of the game. StartGame sets the difficulty, the number of active spawners,
 * the medkits and round 1. Update then alternates between a countdown and a round in which a
 * shuffled subset of MobSpawner components spawns cows. A round ends when every spawner is
 * inactive and no object tagged Cow remains; this advances the round and lengthens the next wait.
 * Update also drives the tutorial step counter, the fridge timer text and the return to the main
 * menu after the credit scene. Static members expose the single Instance, the difficulty tables
 * and helpers, so Start must have run before StartGame or the static helpers that use Instance.
 */
using FPSCharacterController.Scrips;
using Inventory;
using Prefabs.Machinery;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class GameController : MonoBehaviour
{
    // Time in which the game starts again after a round is finished. 
    // This determines the delay between rounds.
    [SerializeField] 
    private float timeBetweenRounds = 60f;

    /// <summary>
    /// Update reorders this array in place at each round start, so the first _activeSpawners
    /// entries are a random subset.
    /// </summary>
    [SerializeField] private MobSpawner[] spawners;
    /// <summary>
    /// StartGame shuffles these in place, then leaves the first MedkitsAmounts[difficulty] of them
    /// active and the rest inactive.
    /// </summary>
    [SerializeField] private GameObject[] medKits;
    /// <summary>
    /// Start copies these into the static PolishCowDrops list.
    /// </summary>
    public ItemStack[] polishDrops;

    /// <summary>
    /// Inventory counts of these three items decide when tutorial steps 2, 4 and 6 advance.
    /// </summary>
    [SerializeField] private Item milk;
    [SerializeField] private Item butter;
    [SerializeField] private Item rawBullets;
    
    /// <summary>
    /// StartGame resets this to zero and incrementCowKillCounter raises it; tutorial step 1 waits
    /// for it to reach 3.
    /// </summary>
    private static int _cowKillCounter = 0;

    /// <summary>
    /// Layer given to objects the tutorial highlights; when a highlight is removed the object is
    /// set to layer 9 instead.
    /// </summary>
    public static int outlineLayer = 13;
    
    /// <summary>
    /// Its int value, Easy 0 through Unholy 3, indexes the four-entry difficulty tables read here
    /// and in MobSpawner.
    /// </summary>
    public static DifficultyLevel Difficulty = DifficultyLevel.Medium;

    /// <summary>
    /// Tutorial step: 0 means off, and 1 to 8 are the steps Update walks through. It is public
    /// because MobSpawner reads it to outline cows during step 1.
    /// </summary>
    public static int _tutorialStateVar = 0;
    private float _tutorialTimeVar;
    
    // Difficulty modifiers
    public static readonly float[] mobSpawnAmountDifFactors = { 0.65f, 0.8f, 0.95f, 3f };
    /// <summary>
    /// Base of the per-round power that shortens the spawn interval in MobSpawner.StartSpawning; a
    /// larger factor shortens it faster as rounds rise.
    /// </summary>
    public static readonly float[] spawnTimeDifFactors = { 1.01f, 1.03f, 1.05f, 1.25f };
    public static readonly float[] CowDamageFactors = { 1f, 1.5f, 2.5f, 0.5f };

    /// <summary>
    /// GetButterBulletsAmount returns the entry for the current difficulty.
    /// </summary>
    private static readonly int[] RawButterBulletsAmounts = { 15, 9, 6, -1 };
    /// <summary>
    /// Number of medkits left active at game start, for example 3 on Medium.
    /// </summary>
    private static readonly int[] MedkitsAmounts = { 4, 3, 2, 2 };
    private static readonly int[] PolishCowAmounts = { 1, 2, 3, 4 };
    
    /// <summary>
    /// One shared instance. The struct stores references to these arrays, not copies.
    /// </summary>
    public static WeaponStatistic WeaponStats = new WeaponStatistic(
        new[] { 10, 5, 5, 2000 },
        new[] { 187, 69, 20, 999999999 },
        new[] { 60, 60, 60, 1200 },
        new[] { false, false, false, true },
        new[] { 1f, 1f, 1f, .2f }
    );
    
    public enum DifficultyLevel
    {
        Easy,
        Medium,
        Hard,
        Unholy
    }

    /// <summary>
    /// The fields are readonly, but the arrays they point to can still be written element by
    /// element.
    /// </summary>
    public struct WeaponStatistic
    {
        public readonly int[] Capacity;
        public readonly int[] AmmoAmount;
        public readonly int[] FireRate;
        public readonly bool[] HasFullAuto;
        public readonly float[] Recoil;

        public WeaponStatistic(int[] capacity, int[] ammoAmount, int[] fireRate, bool[] hasFullAuto, float[] recoil)
        {
            Capacity = capacity;
            AmmoAmount = ammoAmount;
            FireRate = fireRate;
            HasFullAuto = hasFullAuto;
            Recoil = recoil;
        }
    }
    
    // Audio
    [Header("Audio")]
    [SerializeField] private AudioSource audioSource;
    /// <summary>
    /// Index 0 plays when a round starts and index 1 when it ends, so at least two clips are
    /// needed.
    /// </summary>
    [SerializeField] private AudioClip[] roundSounds;
    /// <summary>
    /// AudioSource on the object named SkyboxController; Update watches it to tell when the credit
    /// outro has stopped.
    /// </summary>
    private AudioSource _outroSource;
    
    /// <summary>
    /// Found once in Start; StartGame changes its regeneration on Unholy.
    /// </summary>
    public static PlayerHealthManager playerHealthManager { get; private set; }

    /// <summary>
    /// StartGame and SkipWait back-date this to Time.time minus timeBetweenRounds so that the
    /// countdown is already over.
    /// </summary>
    private float _lastRoundEndTime;
    /// <summary>
    /// While this is zero, Update skips all round, tutorial and fridge-timer logic; StartGame sets
    /// it to 1 and StartCreditScene sets it to 0.
    /// </summary>
    private int _round;
    private bool _roundInProgress;
    /// <summary>
    /// Seconds gathered since the countdown text was last rewritten, which keeps updates to about
    /// one per second.
    /// </summary>
    private float _lastPrint;
    /// <summary>
    /// Spawners used per round: the difficulty index plus one, capped by the spawner count.
    /// </summary>
    private int _activeSpawners;
    private bool _creditSceneActive;
    /// <summary>
    /// Time the outro was first seen stopped; _outroFinished records that this time has been taken.
    /// </summary>
    private float _outroFinishedTime;
    private bool _outroFinished;

    public static GameController Instance;

    public static List<ItemStack> PolishCowDrops;
    

    /// <summary>
    /// Looks scene objects up by name, tag and type, so SkyboxController, an object tagged
    /// FridgeTimerTag, a PlayerHealthManager and a Freezer must exist in the scene.
    /// </summary>
    private void Start()
    {
        
        _outroSource = GameObject.Find("SkyboxController").GetComponent<AudioSource>();

        playerHealthManager = FindObjectOfType<PlayerHealthManager>();

        _lastRoundEndTime = Time.time;
        _fridgeTimer = GameObject.FindGameObjectWithTag("FridgeTimerTag").GetComponent<TextMeshPro>();
        _freezer = FindObjectOfType<Freezer>();
        
        // The first GameController to start becomes Instance; any later one destroys its own game
        // object.
        if (!Instance)
        {
            Instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }

        PolishCowDrops = new List<ItemStack>();
        // Each configured drop is added exactly once.
        foreach (var drop in polishDrops)
        {
            for (int i = 0; i < 1; i++)
            {
                PolishCowDrops.Add(drop);
            }
        }
    }

    private void Update()
    {
        // Once the credits run, the outro audio has stopped and the UI is in game, the first such
        // frame records the time. Later frames count down 30 seconds and then open the main menu;
        // for example, 12.7 s after the outro stopped the text reads 17s.
        if (_creditSceneActive && !_outroSource.isPlaying && UI.UIController._gameState == UI.UIController.State.InGame)
        {
            if (!_outroFinished)
            {
                _outroFinishedTime = Time.time;
                _outroFinished = true;
            }
            else
            {
                if (Time.time - _outroFinishedTime > 30f)
                {
                    UI.UIController.OpenMainMenu();
                }

                UI.UIController.SetRoundDisplay("Going back to the menu in " + (int)(30f - (Time.time - (_outroFinishedTime))) + "s...");
            }
        }

        if (_tutorialStateVar != 0 && _round > 0)
        {
            if (!callbackReg)
            {
                // Registered once, guarded by callbackReg. Using the butter maker in step 3, the
                // cutting board in step 5 or the freezer in step 7 removes that machine's outline
                // and advances the step; other steps or machines leave it unchanged.
                FindObjectOfType<PlayerInteraction>().OnInteractionStart += (i) =>
                {
                    if (_tutorialStateVar != 0)
                    {
                        switch (i)
                        {
                            case ButterMilkMaker _:
                            {
                                if (_tutorialStateVar == 3)
                                {
                                    foreach (var o in GameObject.FindGameObjectsWithTag("ButterMakerShaderTag"))
                                    {
                                        Destroy(o.gameObject.GetComponent<Outline>());
                                        o.layer = 9;
                                    }

                                    _tutorialStateVar++;
                                    return;
                                }

                                break;
                            }
                            case CuttingBoard _:
                            {
                                if (_tutorialStateVar == 5)
                                {
                                    foreach (var o in GameObject.FindGameObjectsWithTag("CuttingBoardShaderTag"))
                                    {
                                        Destroy(o.gameObject.GetComponent<Outline>());
                                        o.layer = 9;
                                    }

                                    _tutorialStateVar++;
                                    return;
                                }

                                break;
                            }
                            case Freezer _:
                            {
                                if (_tutorialStateVar == 7)
                                {
                                    foreach (var o in GameObject.FindGameObjectsWithTag("FridgeShaderTag"))
                                    {
                                        Destroy(o.gameObject.GetComponent<Outline>());
                                        o.layer = 9;
                                    }

                                    _tutorialStateVar++;
                                    return;
                                }

                                break;
                            }
                        }
                    }
                };
                callbackReg = true;
            }
            // Even steps wait for an inventory or kill condition and then advance. Steps 3, 5 and
            // 7 only clear item highlights each frame while the handler above waits for the
            // matching machine.
            switch (_tutorialStateVar)
            {
                case 1:
                    // MobSpawner outlines cows spawned during step 1; three kills move on.
                    if (_cowKillCounter >= 3)
                    {
                        _tutorialStateVar++;
                    }
                    break;
                case 2:
                    // Outlines the first child of every milk item each frame; AddOutline skips
                    // objects already outlined.
                    ItemObject[] itemObjectsFood = FindObjectsOfType<ItemObject>();
                    foreach (var o in itemObjectsFood)
                    {
                        if (o.referenceItem.id.Equals("milk"))
                        {
                            o.transform.GetChild(0).gameObject.layer = outlineLayer;
                            AddOutline(o.transform.GetChild(0).gameObject);
                        }
                    }
                    // Holding GetMilkPerButter() milk, which is 3, highlights the butter maker and
                    // begins step 3.
                    if (InventorySystem.instance.GetAvailableCount(milk) >= GetMilkPerButter())
                    {
                        foreach (var o in GameObject.FindGameObjectsWithTag("ButterMakerShaderTag"))
                        {
                            AddOutline(o);
                            o.layer = outlineLayer;
                        }

                        _tutorialStateVar++;
                    }

                    break;
                case 3:
                    // Removes the milk highlights from step 2 while waiting for the butter maker.
                    itemObjectsFood = FindObjectsOfType<ItemObject>();
                    foreach (var o in itemObjectsFood)
                    {
                        if (o.referenceItem.id.Equals("milk"))
                        {
                            o.transform.GetChild(0).gameObject.layer = 9;
                            Destroy(o.transform.GetChild(0).gameObject.GetComponent<Outline>());
                        }
                    }

                    break;
                case 4:
                    itemObjectsFood = FindObjectsOfType<ItemObject>();
                    foreach (ItemObject o in itemObjectsFood)
                    {
                        if (o.referenceItem.id.Equals("butter"))
                        {
                            o.transform.GetChild(0).gameObject.layer = outlineLayer;
                            AddOutline(o.transform.GetChild(0).gameObject);
                        }
                    }

                    // Any butter in the inventory highlights the cutting board and begins step 5.
                    if (InventorySystem.instance.GetAvailableCount(butter) >= 1)
                    {
                        foreach (var o in GameObject.FindGameObjectsWithTag("CuttingBoardShaderTag"))
                        {
                            AddOutline(o);
                            o.layer = outlineLayer;
                        }

                        _tutorialStateVar++;
                    }

                    break;
                case 5:
                    itemObjectsFood = FindObjectsOfType<ItemObject>();
                    foreach (ItemObject o in itemObjectsFood)
                    {
                        if (o.referenceItem.id.Equals("butter"))
                        {
                            o.transform.GetChild(0).gameObject.layer = 9;
                            Destroy(o.transform.GetChild(0).gameObject.GetComponent<Outline>());
                        }
                    }

                    break;
                case 6:
                    itemObjectsFood = FindObjectsOfType<ItemObject>();
                    foreach (ItemObject o in itemObjectsFood)
                    {
                        if (o.referenceItem.id.Equals("raw_bullet"))
                        {
                            o.transform.GetChild(0).gameObject.layer = outlineLayer;
                            AddOutline(o.transform.GetChild(0).gameObject);
                        }
                    }

                    // Any raw bullet in the inventory highlights the fridge and begins step 7.
                    if (InventorySystem.instance.GetAvailableCount(rawBullets) >= 1)
                    {
                        foreach (var o in GameObject.FindGameObjectsWithTag("FridgeShaderTag"))
                        {
                            AddOutline(o);
                            o.layer = outlineLayer;
                        }

                        _tutorialStateVar++;
                    }

                    break;
                case 7:
                    itemObjectsFood = FindObjectsOfType<ItemObject>();
                    foreach (ItemObject o in itemObjectsFood)
                    {
                        if (o.referenceItem.id.Equals("raw_bullet"))
                        {
                            o.transform.GetChild(0).gameObject.layer = 9;
                            Destroy(o.transform.GetChild(0).gameObject.GetComponent<Outline>());
                        }
                    }

                    break;
                case 8:
                    // Marks the tutorial as done so the next StartGame reads 0 and skips it; this
                    // runs every frame while in step 8.
                    PlayerPrefs.SetInt("Tutorial", 0);
                    break;
            }
        }

        if (_round > 0)
        {
            // Remaining time is fridgeTimer minus the seconds since resetFreezerTimer: set to 30,
            // it shows 17 after 12.4 s. Once it runs out, the label shows a red "!" while frozen
            // bullets remain and is blank otherwise.
            if (fridgeTimer - (Time.time - lastFridgeTimerSet) > 0)
            {
                _fridgeTimer.color = Color.white;
                _fridgeTimer.text = "" + (int)(fridgeTimer - (Time.time - lastFridgeTimerSet));
            }
            else if (_freezer.getFrozenBulletsCount() > 0)
            {
                _fridgeTimer.text = "!";
                _fridgeTimer.color = Color.red;
            }
            else
            {
                _fridgeTimer.text = "";
            }

            // The test is strictly greater than, so a back-dated _lastRoundEndTime starts the
            // round on the first frame after time moves on.
            if (!_roundInProgress && Time.time - _lastRoundEndTime > timeBetweenRounds)
            {
                _roundInProgress = true;
                _lastRoundEndTime = Time.time;
                UI.UIController.SetRoundDisplay("Round " + _round);
                UI.UIController.SetRoundHint(false);

                //audio
                audioSource.pitch = 1f;
                audioSource.PlayOneShot(roundSounds[0]);
                
                // Index of the spawner allowed one special mob; it is passed as true only on even
                // rounds.
                int s = UnityEngine.Random.Range(0, _activeSpawners);

                // Swaps each slot with a random slot anywhere in the array, so the first
                // _activeSpawners entries form a random choice each round.
                for (int i = 0; i < spawners.Length; i++)
                {
                    int randomIndex = UnityEngine.Random.Range(0, spawners.Length);
                    
                    MobSpawner tmp = spawners[i];
                    spawners[i] = spawners[randomIndex];
                    spawners[randomIndex] = tmp;
                    
                    
                }
                
                for (int i = 0; i < _activeSpawners; i++)
                {
                    // Difficulty is passed as its int value, which indexes MobSpawner's factor
                    // tables.
                    spawners[i].StartSpawning(_round, (int)Difficulty, _activeSpawners, s == i && _round%2 == 0);
                }
            }
            else if (!_roundInProgress)
            {
                // Between rounds the countdown is rewritten about once per second: with
                // timeBetweenRounds 60 and 42.8 s since the last end, it shows 17 seconds.
                _lastPrint += Time.deltaTime;
                if (_lastPrint > 1.0f)
                {
                    _lastPrint = 0f;
                    UI.UIController.SetRoundDisplay((int)(timeBetweenRounds - (Time.time - _lastRoundEndTime)) + " seconds left until next round!");
                }
            }

            // Round end needs every spawner idle, including ones not started this round, and no
            // object tagged Cow left.
            bool allInactive = true;
            foreach (MobSpawner s in spawners)
            {
                if (s.isActive())
                {
                    allInactive = false;
                    break;
                }
            }

            if (allInactive && _roundInProgress &&
                GameObject.FindGameObjectsWithTag("Cow").Length == 0)
            {
                UI.UIController.SetRoundHint("Press " + SettingsController.getBindName("Skip to next round") + " to skip to next round");
                _roundInProgress = false;
                _lastRoundEndTime = Time.time;
                _round++;
                    
                //audio
                audioSource.pitch = 1f;
                audioSource.PlayOneShot(roundSounds[1]);

                // Each finished round adds 2 seconds to the next wait, so from the default it runs
                // 60, 62, 64 and so on.
                timeBetweenRounds += 2.0f;
            }
        }
    }

    /// <summary>
    /// Back-dates the last round end so the countdown has expired and Update starts the next round
    /// on a later frame; while a round runs it does nothing.
    /// </summary>
    public void SkipWait()
    {
        if (!_roundInProgress)
        {
            _lastRoundEndTime = Time.time - timeBetweenRounds;
        }
    }

    /// <summary>
    /// Sets round 0, which stops Update's round and tutorial logic, then stops every spawner, hides
    /// the round UI and makes all Cow and DekoCow objects dance. _creditSceneActive then lets
    /// Update return to the menu after the outro.
    /// </summary>
    public static void StartCreditScene()
    {
        Instance._round = 0;
        UI.UIController.SetRoundDisplay(false);
        UI.UIController.SetRoundHint(false);
        foreach (MobSpawner s in Instance.spawners)
        {
            s.deactivate();
        }

        Instance._lastRoundEndTime = Time.time;
        Instance._creditSceneActive = true;

        foreach (GameObject o in GameObject.FindGameObjectsWithTag("Cow"))
        {
            o.GetComponent<CowController>().dance(true);
        }
        
        foreach (GameObject o in GameObject.FindGameObjectsWithTag("DekoCow"))
        {
            o.GetComponent<CowController>().dance(true);
        }
    }

    public static void StartGame(DifficultyLevel dif)
    {
        _cowKillCounter = 0;
        // The stored value defaults to 1, so a first game starts at tutorial step 1; Unholy forces
        // the tutorial off below.
        _tutorialStateVar = PlayerPrefs.GetInt("Tutorial", 1);
        Difficulty = dif;
        if (dif == DifficultyLevel.Unholy)
        {
            _tutorialStateVar = 0;
        }

        if (Difficulty == DifficultyLevel.Unholy)
        {
            playerHealthManager.naturalRegeneration = 7f;
        }
        
        // Easy uses 1 spawner, Medium 2, Hard 3 and Unholy 4, capped at spawners.Length.
        Instance._activeSpawners = (int)Difficulty + 1;
        if (Instance._activeSpawners > Instance.spawners.Length)
        {
            Instance._activeSpawners = Instance.spawners.Length;
        }
        Instance._round = 1;
        // Back-dated so that round 1 starts without the usual wait.
        Instance._lastRoundEndTime = Time.time - Instance.timeBetweenRounds;

        // Random in-place shuffle, so a different set of medkits is enabled by the loop below.
        for (int i = 0; i < Instance.medKits.Length; i++)
        {
            int other = UnityEngine.Random.Range(0, Instance.medKits.Length);

            (Instance.medKits[i], Instance.medKits[other]) = (Instance.medKits[other], Instance.medKits[i]);
        }
        
        for (int i = 0; i < Instance.medKits.Length; i++)
        {
            if (i < MedkitsAmounts[(int) Difficulty])
            {
                Instance.medKits[i].SetActive(true);
            }
            else
            {
                Instance.medKits[i].SetActive(false);
            }
        }
        
        // Listeners receive the chosen difficulty only after all the setup above is done.
        OnGameStarted?.Invoke(Difficulty);
    }

    public static int GetButterBulletsAmount()
    {
        // On Unholy this returns the stored -1.
        return RawButterBulletsAmounts[(int) Difficulty];
    }

    public static int GetMilkPerButter()
    {
        return 3;
    }

    /// <summary>
    /// Acts only when no tutorial is running. It subscribes a handler to the PlayerInteraction on
    /// this object that advances the step on each use of the three machines, then sets step 1.
    /// </summary>
    public static void StartTutorial()
    {
        Debug.Log("Tutorial started!");

        if (_tutorialStateVar == 0)
        {
            Instance.GetComponent<PlayerInteraction>().OnInteractionStart += (i) =>
            {
                if (_tutorialStateVar != 0)
                {
                    switch (i)
                    {
                        case ButterMilkMaker _:
                        {
                            foreach (var o in GameObject.FindGameObjectsWithTag("ButterMakerShaderTag"))
                            {
                                o.layer = 9;
                            }
                            _tutorialStateVar++;
                            break;
                        }
                        case CuttingBoard _:
                        {
                            foreach (var o in GameObject.FindGameObjectsWithTag("CuttingBoardShaderTag"))
                            {
                                o.layer = 9;
                            }
                            _tutorialStateVar++;
                            break;
                        }
                        case Freezer _:
                        {
                            foreach (var o in GameObject.FindGameObjectsWithTag("FridgeShaderTag"))
                            {
                                o.layer = 9;
                            }
                            _tutorialStateVar++;
                            break;
                        }
                    }
                }
            };
            Instance._tutorialTimeVar = Time.time;
            _tutorialStateVar = 1;
        }
    }

    public static void incrementCowKillCounter()
    {
        _cowKillCounter++;
    }

    public static int getCowsKilledCounter()
    {
        return _cowKillCounter;
    }
    /// <summary>
    /// Raised at the end of StartGame with the chosen difficulty.
    /// </summary>
    public static System.Action<DifficultyLevel> OnGameStarted = null;
    /// <summary>
    /// Keeps the tutorial interaction handler in Update from being added more than once.
    /// </summary>
    private bool callbackReg = false;

    private TextMeshPro _fridgeTimer;
    private float lastFridgeTimerSet = 0;
    private float fridgeTimer = 0;
    private Freezer _freezer;


    /// <summary>
    /// Starts a countdown of time seconds from now, shown on the fridge label by Update.
    /// </summary>
    public static void resetFreezerTimer(float time)
    {
        Instance.fridgeTimer = time;
        Instance.lastFridgeTimerSet = Time.time;
    }

    /// <summary>
    /// Adds a white outline of width 6 around the whole object only if none exists, so per-frame
    /// calls never stack components.
    /// </summary>
    public static void AddOutline(GameObject obj)
    {
        if (!obj.GetComponent<Outline>())
        {
            Outline outline = obj.AddComponent<Outline>();
            outline.OutlineMode = Outline.Mode.OutlineAll;
            outline.OutlineColor = Color.white;
            outline.OutlineWidth = 6f;
        }
    }
}
