/*
 * Shows and hides a death screen UIDocument through a static singleton. Awake keeps the first
 * controller, destroys the GameObject of any duplicate and starts the screen hidden. Enabling
 * wires the main-menu button and, for difficulties listed in respawnMsgs, a respawn button and
 * message; any other difficulty shows a no-respawn message with the button disabled.
 */
using System.Collections.Generic;
using static GameController;
using UnityEngine;
using UnityEngine.UIElements;

namespace UI
{
    public class DeathScreenController : MonoBehaviour
    {
        private static DeathScreenController _instance;

        private VisualElement _root;
        private Button _btnMainMenu;
        private UIDocument _uiDocument;
        private static bool _isInitialized = false;

        /// <summary>
        /// Only Easy and Medium have entries, so only these difficulties allow respawning.
        /// </summary>
        private static readonly Dictionary<GameController.DifficultyLevel, string> respawnMsgs = new Dictionary<DifficultyLevel, string>
        {
            { DifficultyLevel.Easy, "You keep most of your key fragments, other items are lost." },
            { DifficultyLevel.Medium, "You may be able to recover some fragments but your health will be weakened after respawn." }
        };

        private void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
            }
            else
            {
                Destroy(this.gameObject);
            }

            _uiDocument = GetComponent<UIDocument>();
            _isInitialized = true;
            
            SetEnabled(false);
        }

        public static void SetEnabled(bool isEnabled)
        {
            // Disabling stops here after turning the document off.
            _instance._uiDocument.enabled = isEnabled;

            if (!isEnabled)
            {
                return;
            }
            
            // Elements are looked up only after the document is enabled, and handlers are added on
            // each enable.
            _instance._root = _instance._uiDocument.rootVisualElement;
            _instance._btnMainMenu = _instance._root.Q<Button>("btnMainMenu");
            _instance._btnMainMenu.clicked += UIController.OpenMainMenu;
            var btnRespawn = _instance._root.Q<Button>("btnRespawn");
            var respawnMsg = _instance._root.Q<Label>("lblRespawnMsg");

            if (respawnMsgs.ContainsKey(GameController.Difficulty))
            {
                respawnMsg.text = respawnMsgs[GameController.Difficulty];
                btnRespawn.clicked += GameController.playerHealthManager.Respawn;
            }
            else
            {
                respawnMsg.text = "You are dead. There is no respawn.";
                btnRespawn.SetEnabled(false);
            }
        }
    }
}
