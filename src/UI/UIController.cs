/*
 * Drives the UI Toolkit menus and the HUD, and moves the player between the main menu, pause menu,
 * gameplay and death states. Start registers the singleton, restores volume, sensitivity and
 * difficulty from PlayerPrefs, and enters the main menu state. SetGameState is the central path:
 * it toggles the menu document, time scale, audio pause, in-game scripts, cursor, HUD, death and
 * credits screens, cameras and input action map, and it rebuilds the collectible icons. GetRefs
 * re-queries elements on every use and attaches button handlers only when the menu root differs
 * from the last one seen. Static entry points let other code change state, show toasts and set
 * round labels through the single instance.
 */
using System;
using System.Collections.Generic;
using Inventory;
using Prefabs.Collectibles;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UIElements;
using Random = UnityEngine.Random;

namespace UI
{
    public class UIController : MonoBehaviour
    {
        /// <summary>
        /// Set in Start. Every static method below goes through it, so they all need Start to have
        /// run first.
        /// </summary>
        public static UIController instance { get; private set; }

        private UIDocument _uiDocument;

        // Main Menu Objects
        private VisualElement _mainMenu;
        private VisualElement _settings;
        private Button _btnPlay;
        private Button _btnResume;
        private Button _btnSettings;
        private Button _btnQuit;
        private Button _btnBack;
        private Button _btnMainMenu;
        private Slider _sldVolume;
        private Slider _sldSound;
        private Slider _sldMusic;
        private Slider _sldSensitivity;
        private DropdownField _ddDifficulty;
        private Button _btnEasy;
        private Button _btnMedium;
        private Button _btnHard;
        private Button _btnUnholy;
        private Label _roundDisplay;
        private Label _roundHint;
        private GroupBox _difficultyBox;
        private GroupBox _collectiblesContainer;
        private Label _difficultyDescription;

        // HUD Objects
        [SerializeField] private UIDocument hud;
        [SerializeField] private VisualTreeAsset collectibleTemplate;
        private VisualElement _fullHUD;

        // InGame-only controllers
        [Header("InGame-only controllers")]
        [SerializeField] private WeaponSway weaponSwayScript;
        [SerializeField] private WeaponSystem weaponSystemScript;
        [SerializeField] private PlayerCam playerCamScript;
        [SerializeField] private PlayerMovement playerMovementScript;
        [SerializeField] private GameObject player;

        // Cameras
        [Header("Cams")]
        [SerializeField] private Camera menuCam;
        [SerializeField] private Camera playerCam;
        
        // Toast
        [Header("Toast")]
        [SerializeField] private float toastTimeout = 3f;

        /// <summary>
        /// Menu root last looked up by GetRefs. It is compared against the current root so that
        /// each tree gets its handlers only once.
        /// </summary>
        public static UnityEngine.UIElements.VisualElement UIRoot;

        /// <summary>
        /// Starts as InMenu, but Start moves it to InMainMenu straight away.
        /// </summary>
        public static State _gameState = State.InMenu;
        public enum State
        {
            InMainMenu,
            InMenu,
            InGame,
            Dead
        }
        
        private bool _hudVisible = true;

        private bool _isSettingsOpen = false;

        public static Action<bool> OnSettingsOpenStateChanged;
        /// <summary>
        /// Action map used for each state while settings are closed; Dead shares the main menu's
        /// map.
        /// </summary>
        private readonly Dictionary<State, string> _stateToActionmap = new Dictionary<State, string>()
        {
            {State.InGame, "Gameplay"},
            {State.InMenu, "Pause Menu"},
            {State.InMainMenu, "Main Menu"},
            {State.Dead, "Main Menu"},
        };

        void Start()
        {
            // Keeps the first controller as the singleton; any later one destroys this component.
            if (instance != null && instance != this)
            {
                Destroy(this);
            }
            else
            {
                instance = this;
            }
            
            _uiDocument = GetComponent<UIDocument>();
            _audioSource = GetComponent<AudioSource>();

            // Set correct volume
            AudioListener.volume = SettingsController.MasterVolume = PlayerPrefs.GetFloat("volume", 0.3f);
            PlayerCam.Sensitivity = PlayerPrefs.GetFloat("sensitivity", 400f);
            // Lets this source keep playing while AudioListener.pause is set in the menus.
            _audioSource.ignoreListenerPause = true;

            // Setting the state first also runs GetRefs with the menu document enabled, and
            // SetDifficulty needs the buttons and label that this looks up.
            SetGameState(State.InMainMenu);

            // The stored difficulty defaults to the enum value 1 when none has been saved.
            GameController.Difficulty = (GameController.DifficultyLevel)PlayerPrefs.GetInt("difficulty", 1);
            SetDifficulty(GameController.Difficulty);
        }

        void Update()
        {
            // Counts the toast down each frame and hides it once the timeout set by ShowToast has
            // run out.
            if (_toastTimer > 0f)
            {
                _toastTimer -= Time.deltaTime;
                if (_toastTimer <= 0f)
                {
                    _toastTimer = 0f;
                    instance._toast.visible = false;
                }
            }
        }

        /// <summary>
        /// Gets all references of UIDocument elements. Must be called after they all exist. 
        /// Only used in this script, so made private.
        /// </summary>
        private void GetRefs()
        {
            // HUD elements are looked up on every call, whether or not the menu document is
            // enabled.
            _fullHUD = hud.rootVisualElement.Q<VisualElement>("FullHUD");
            _toast = hud.rootVisualElement.Q<VisualElement>("Toast");
            _roundDisplay = hud.rootVisualElement.Q<Label>("RoundDisplay");
            _roundHint = hud.rootVisualElement.Q<Label>("RoundHint");
            
            // While the menu document is disabled, the menu fields keep the references from the
            // last enabled call. A tree already looked up keeps its handlers, so none is added twice.
            if (!_uiDocument.enabled || UIRoot == _uiDocument.rootVisualElement) return;
            UIRoot = _uiDocument.rootVisualElement;

            // Main Menu
            _mainMenu = UIRoot.Q<TemplateContainer>("MainMenu");
            _settings = UIRoot.Q<TemplateContainer>("Settings");
            _btnPlay = UIRoot.Q<Button>("btnPlay");
            _btnResume = UIRoot.Q<Button>("btnResume");
            _btnSettings = UIRoot.Q<Button>("btnSettings");
            _btnQuit = UIRoot.Q<Button>("btnQuit");
            _btnMainMenu = UIRoot.Q<Button>("btnMainMenu");
            _btnBack = UIRoot.Q<Button>("btnBack");
            _sldVolume = UIRoot.Q<Slider>("sldVolume");
            _sldSound = UIRoot.Q<Slider>("sldSound");
            _sldMusic = UIRoot.Q<Slider>("sldMusic");
            _sldSensitivity = UIRoot.Q<Slider>("sldSensitivity");
            _difficultyBox = UIRoot.Q<GroupBox>("Difficulty");
            _collectiblesContainer = UIRoot.Q<GroupBox>("Collectibles");
            _difficultyDescription = UIRoot.Q<Label>("lblDifficultyDescription");
            _btnEasy = UIRoot.Q<Button>("btnEasy");
            // Each difficulty button saves its level and moves the highlight through
            // SetDifficulty.
            _btnEasy.clicked += () => { SetDifficulty(GameController.DifficultyLevel.Easy); };
            _btnMedium = UIRoot.Q<Button>("btnMedium");
            _btnMedium.clicked += () => { SetDifficulty(GameController.DifficultyLevel.Medium); };
            _btnHard = UIRoot.Q<Button>("btnHard");
            _btnHard.clicked += () => { SetDifficulty(GameController.DifficultyLevel.Hard); };
            _btnUnholy = UIRoot.Q<Button>("btnCreative");
            _btnUnholy.clicked += () => { SetDifficulty(GameController.DifficultyLevel.Unholy); };

            _btnBack.clicked += () => { SetSettingsOpenState(false); };
            _btnPlay.clicked += StartGame;
            _btnResume.clicked += () => { SetGameState(State.InGame); };
            _btnMainMenu.clicked += OpenMainMenu;
            _btnSettings.clicked += () => { SetSettingsOpenState(true); };
            _btnQuit.clicked += QuitGame;
        }

        /// <summary>
        /// Saves the level to PlayerPrefs, sets it globally, moves the "difficulty-selected" class
        /// to the matching button and shows the level's description. It uses menu fields filled in
        /// by GetRefs, so the menu must have been looked up at least once before this runs.
        /// </summary>
        public void SetDifficulty(GameController.DifficultyLevel newLevel)
        {
            PlayerPrefs.SetInt("difficulty", (int)newLevel);
            GameController.Difficulty = newLevel;
            _btnEasy.RemoveFromClassList("difficulty-selected");
            _btnMedium.RemoveFromClassList("difficulty-selected");
            _btnHard.RemoveFromClassList("difficulty-selected");
            _btnUnholy.RemoveFromClassList("difficulty-selected");
            // All four buttons are cleared first, so only the chosen one stays highlighted.
            switch (GameController.Difficulty)
            {
                case GameController.DifficultyLevel.Easy:
                    _btnEasy.AddToClassList("difficulty-selected");
                    break;
                case GameController.DifficultyLevel.Medium:
                    _btnMedium.AddToClassList("difficulty-selected");
                    break;
                case GameController.DifficultyLevel.Hard:
                    _btnHard.AddToClassList("difficulty-selected");
                    break;
                case GameController.DifficultyLevel.Unholy:
                    _btnUnholy.AddToClassList("difficulty-selected");
                    break;
            }

            Dictionary<GameController.DifficultyLevel, string> descriptions = new()
            {
                { GameController.DifficultyLevel.Easy, "Predictable cow spawning, generous amount of ammo. Most items can be picked up after respawning" },
                { GameController.DifficultyLevel.Medium, "Less ammo, stronger cows. Only some items can be recovered on respawn." },
                { GameController.DifficultyLevel.Hard, "No respawning." },
                { GameController.DifficultyLevel.Unholy, "Auto fire, unlimited ammo. No mercy." }
            };
            // The dictionary indexer throws for a level that has no entry.
            _difficultyDescription.text = descriptions[GameController.Difficulty];
        }

        /// <summary>
        /// Returns to the main menu by reloading the active scene by name. Static fields such as
        /// _gameState survive the reload, and the new controller's Start sets the state again.
        /// </summary>
        public static void OpenMainMenu()
        {
            var activeScene = SceneManager.GetActiveScene();
            SceneManager.LoadScene(activeScene.name);
        }

        public static void Die()
        {
            instance.SetGameState(State.Dead);
        }

        /// <summary>
        /// Stops the menu audio, then enters gameplay and starts the game at the stored difficulty.
        /// </summary>
        public static void StartGame()
        {
            instance._audioSource.Stop();
            instance.SetGameState(State.InGame);
            GameController.StartGame(GameController.Difficulty);
        }

        public static void Respawn()
        {
            instance.SetGameState(State.InGame);
        }

        private void QuitGame()
        {
            print("Quit Game");
            Application.Quit();
        }

        /// <summary>
        /// Swaps the main menu panel for the settings panel, syncs the sliders with the current
        /// values, and switches the input map to "Settings Menu", or back to the current state's
        /// map when closing.
        /// </summary>
        private void SetSettingsOpenState(bool settingsOpen)
        {
            _isSettingsOpen = settingsOpen;
            _mainMenu.style.display = DisplayVisible(!settingsOpen);
            _settings.style.display = DisplayVisible(settingsOpen);
            
            // The slider runs from 0 to 100 while master volume runs from 0 to 1; for example, 0.3
            // shows as 30, and a slider value of 50 sets 0.5.
            _sldVolume.value = SettingsController.MasterVolume * 100f;
            _sldVolume.RegisterValueChangedCallback(vol =>
            {
                AudioListener.volume = SettingsController.MasterVolume = _sldVolume.value / 100f;
                PlayerPrefs.SetFloat("volume", SettingsController.MasterVolume);
            });
            
            _sldSensitivity.value = PlayerCam.Sensitivity;
            _sldSensitivity.label = $"Sensitivity ({PlayerCam.Sensitivity})";
            _sldSensitivity.RegisterValueChangedCallback(sens =>
            {
                PlayerCam.Sensitivity = _sldSensitivity.value;
                _sldSensitivity.label = $"Sensitivity ({PlayerCam.Sensitivity})";
                PlayerPrefs.SetFloat("sensitivity", PlayerCam.Sensitivity);
            });

            // Closing settings returns to the current state's map, for example "Pause Menu" when
            // paused.
            SettingsController.PlayerInput.SwitchCurrentActionMap(settingsOpen ? "Settings Menu" : _stateToActionmap[_gameState]);
            
            OnSettingsOpenStateChanged?.Invoke(settingsOpen);

            // Keybinding settings are reloaded both when settings open and when they close.
            GetComponent<SettingsController>().LoadKeybindingSettings();
        }

        /// <summary>
        /// GetRefs runs first so that _fullHUD is set before it is styled.
        /// </summary>
        private void SetHUDVisibility(bool isVisible)
        {
            _hudVisible = isVisible;
            GetRefs();
            _fullHUD.style.display = isVisible ? DisplayStyle.Flex : DisplayStyle.None;
        }

        public static bool inFunctionalCreditsState { get; private set; } = false;
        public static bool creditScreenVisible { get; private set; } = false;
        
        /// <summary>
        /// Applies every side effect of a state. ActivateCreditsState and StartCredits call it with
        /// the current state to reapply those effects after changing the credit flags.
        /// </summary>
        private void SetGameState(State gameState)
        {
            // Entering the main menu clears both credit flags, so they carry over only into the
            // other states.
            if (gameState == State.InMainMenu)
            {
                inFunctionalCreditsState = false;
                creditScreenVisible = false;
            }
            _gameState = gameState;
            Debug.Log($"New Game State: {gameState} (in credits (functional/visual): {inFunctionalCreditsState}/{creditScreenVisible})");
            bool isInGame = (gameState == State.InGame);
            bool isInMenu = (gameState == State.InMenu);
            bool isInMainMenu = (gameState == State.InMainMenu);
            bool isDead = (gameState == State.Dead);

            // Main Menu
            bool isInMainMainMenuStateButWithFunctionalCreditsStuff = inFunctionalCreditsState;
            // The menu document is enabled only in the pause menu and main menu, so the GetRefs
            // call below refreshes menu references only then.
            bool showMainMenu = (isInMenu || isInMainMenu);
            _uiDocument.enabled = showMainMenu;
            
            // Main Menu stuffz
            GetRefs();

            // Player
            Time.timeScale = isInGame || isDead || isInMainMenu ? 1 : 0;            // Stop time
            // Time, set just above, stops only in the pause menu, while audio pauses in both
            // menus; the menu AudioSource ignores this pause.
            AudioListener.pause = InAnyMenu();
            
            // Add stuff to InGame-only stuff like View model movement or mouse cam input
            weaponSwayScript.enabled = isInGame;
            weaponSystemScript.enabled = isInGame;
            playerCamScript.enabled = isInGame;
            // Movement also stays off in game once the functional credits flag is set.
            playerMovementScript.enabled = isInGame && !isInMainMainMenuStateButWithFunctionalCreditsStuff;
            
            // Mouse cursor
            Cursor.lockState = isInGame ? CursorLockMode.Locked : CursorLockMode.Confined;
            // The cursor is locked and hidden only in game; in every other state it is shown and
            // confined to the window.
            Cursor.visible = !isInGame;

            // The HUD shows only in game, and this also overrides any earlier toggle made by
            // OnToggleHUD.
            SetHUDVisibility(isInGame);
            
            DeathScreenController.SetEnabled(isDead);
            CreditsController.SetEnabled(creditScreenVisible);

            // Difficulty, Play, Quit and the description show only in the main menu; Resume and
            // Main Menu show only in the pause menu.
            _difficultyBox.style.display = DisplayVisible(isInMainMenu);
            _btnPlay.style.display = DisplayVisible(isInMainMenu);
            _btnQuit.style.display = DisplayVisible(isInMainMenu);
            _btnResume.style.display = DisplayVisible(isInMenu);
            _btnMainMenu.style.display = DisplayVisible(isInMenu);
            _difficultyDescription.style.display = DisplayVisible(isInMainMenu);
            
            // Switch menu input for player input
            SettingsController.PlayerInput.SwitchCurrentActionMap(_stateToActionmap[gameState]);

            // The menu camera renders only in the main menu, and the player camera renders in
            // every other state.
            playerCam.enabled = !isInMainMenu;
            menuCam.enabled = isInMainMenu;
            
            // Collectibles
            _collectiblesContainer.Clear();
            // Rebuilds the collectible icons on every state change. Each known collectible gets an
            // icon, shown in full colour if the inventory holds one with the same id and dark and
            // translucent otherwise.
            foreach (var coll in Inventory.InventorySystem.instance.allCollectibles)
            {
                var clone = collectibleTemplate.CloneTree();
                clone.style.backgroundImage = coll.icon;
                clone.style.unityBackgroundImageTintColor = Inventory.InventorySystem.instance.collectibles.Exists(c => c.id == coll.id) ? Color.white : new Color(0f, 0f, 0f, 0.4f);
                _collectiblesContainer.Add(clone);
            }
        }

        private VisualElement _toast;
        private float _toastTimer = 0f;
        /// <summary>
        /// Fills the HUD toast's Title and Text labels and shows it, and Update hides it after
        /// toastTimeout seconds. Calling it again restarts the timer.
        /// </summary>
        public static void ShowToast(string title, string text)
        {
            instance.GetRefs();
            var titleElement = instance._toast.Q<Label>("Title");
            var textElement = instance._toast.Q<Label>("Text");

            titleElement.text = title;
            textElement.text = text;
            instance._toast.visible = true;
            instance._toastTimer = instance.toastTimeout;
        }

        /// <summary>
        /// Sets the functional credits flag and reapplies the current state, which turns off player
        /// movement.
        /// </summary>
        public static void ActivateCreditsState()
        {
            inFunctionalCreditsState = true;
            instance.SetGameState(_gameState);
        }

        /// <summary>
        /// Marks the credits screen as visible and reapplies the current state so that
        /// CreditsController is enabled.
        /// </summary>
        public static void StartCredits()
        {
            creditScreenVisible = true;
            instance.SetGameState(_gameState);
        }
        
        public static void OnBack() { instance.SetSettingsOpenState(false); }
        public static void OnOpenMenu() { instance.SetGameState(State.InMenu); }
        public static void OnResume() { instance.SetGameState(State.InGame); }
        /// <summary>
        /// Flips HUD visibility without changing state; the next SetGameState overrides it.
        /// </summary>
        public static void OnToggleHUD() { instance.SetHUDVisibility(!instance._hudVisible); }

        /// <summary>
        /// Maps a flag to Flex or None for use as a style.display value.
        /// </summary>
        public static StyleEnum<DisplayStyle> DisplayVisible(bool isVisible) => 
                isVisible ? DisplayStyle.Flex : DisplayStyle.None;

        private AudioSource _audioSource;

        /// <summary>
        /// True only in the pause menu or main menu, never in game or when dead.
        /// </summary>
        private bool InAnyMenu() { return _gameState == State.InMenu || _gameState == State.InMainMenu; }
        
        #region Round Displays
        /// <summary>
        /// A null text keeps the current label text, so the bool overload only shows or hides the
        /// label.
        /// </summary>
        public static void SetRoundHint(string text, bool visible = true)
        {
            instance.GetRefs();
            if (text != null)
            {
                instance._roundHint.text = text;
            }
            instance._roundHint.style.display = visible ? DisplayStyle.Flex : DisplayStyle.None;
        }
        public static void SetRoundHint(bool visible) => SetRoundHint(null, visible);
        
        /// <summary>
        /// Works the same way as SetRoundHint, but for the round display label.
        /// </summary>
        public static void SetRoundDisplay(string text, bool visible = true)
        {
            instance.GetRefs();
            if (text != null)
            {
                instance._roundDisplay.text = text;
            }
            instance._roundDisplay.style.display = visible ? DisplayStyle.Flex : DisplayStyle.None;
        }
        public static void SetRoundDisplay(bool visible) => SetRoundDisplay(null, visible);
        #endregion
    }
}
