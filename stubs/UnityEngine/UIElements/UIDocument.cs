// Stand-in for UI Toolkit's UIDocument component: shows a view's tree, rebuilt fresh each time the document is enabled.
namespace UnityEngine.UIElements
{
    public class UIDocument : MonoBehaviour
    {
        private VisualTreeAsset _asset;
        private VisualElement _root;
        private bool _fresh;

        public VisualTreeAsset visualTreeAsset
        {
            get => _asset;
            set { _asset = value; _root = null; }
        }

        public VisualElement rootVisualElement
        {
            get
            {
                if (_root == null) Build();
                return _root;
            }
        }

        private void Build()
        {
            _root = _asset != null ? _asset.CloneTree() : new TemplateContainer();
            _fresh = true;
        }

        private void OnEnable()
        {
            if (!_fresh || _root == null) Build();
        }

        private void OnDisable() => _fresh = false;
    }
}
