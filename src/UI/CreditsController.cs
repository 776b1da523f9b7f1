/*
 * Scrolls a credits UIDocument upward once after SetEnabled(true), then hides it. State lives in
 * statics shared with one instance: Awake makes the first controller the instance and resets the
 * flags, and Update moves RightSection up each frame while _isEnabled holds.
 */
using UnityEngine;
using UnityEngine.UIElements;

namespace UI
{
    public class CreditsController : MonoBehaviour
    {
        private static CreditsController _instance;
        private UIDocument _uiDocument;
        private VisualElement _rightSection;
        [SerializeField] private float speed = 50f;
        [SerializeField] private float endHeightMultiplier = 4f;
        private static bool _isInitialized = false;
        private static bool _isEnabled = false;

        private void Awake()
        {
            // Unity's == treats a destroyed controller as null, so a controller in a newly loaded
            // scene replaces one destroyed with the old scene.
            if (_instance == null)
            {
                _instance = this;
                _isInitialized = false;
                _isEnabled = false;
            }
            else
            {
                Destroy(this);
            }

            _uiDocument = GetComponent<UIDocument>();
        }

        void Update()
        {
            if (!_isEnabled)
            {
                return;
            }
            
            GetRefs();
            
            // At speed 50 the section moves up 50 pixels per second.
            _rightSection.style.top = new StyleLength(_rightSection.style.top.value.value - speed * Time.deltaTime);

            // Ends once top passes minus endHeightMultiplier heights: a 500-pixel section with the
            // default 4 stops below -2000.
            if (_rightSection.style.top.value.value < -_rightSection.resolvedStyle.height * endHeightMultiplier)
            {
                _instance._uiDocument.enabled = false;
                // _isInitialized stays true, so SetEnabled cannot restart the credits.
                _isEnabled = false;
                Debug.Log("Credits ended");
            }
        }


        /// <summary>
        /// Only a true argument has any effect, and only the first time for this scene's
        /// controller: Awake resets the flags.
        /// </summary>
        public static void SetEnabled(bool inCredits)
        {
            if (!inCredits)
            {
                return;
            }

            if (_isInitialized)
            {
                return;
            }
            
            _isInitialized = true;
            _isEnabled = true;
            _instance._uiDocument.enabled = inCredits;
            _instance.GetRefs();
        }

        private void GetRefs()
        {
             _rightSection = _uiDocument.rootVisualElement.Q<VisualElement>("RightSection");
        }

    }
}
