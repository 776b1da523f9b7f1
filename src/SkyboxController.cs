/*
 * Fades the skybox from day to sunset after ActivateSunset, which also plays this object's
 * AudioSource. Awake takes two property names from the skybox shader by index and resets the
 * material to its day state; OnDestroy resets it again, since RenderSettings.skybox is a shared
 * material whose changes would otherwise remain.
 */
using UnityEngine;

public class SkyboxController : MonoBehaviour {
    [SerializeField]
    private float transitionSpeed = 0.1f;
    private bool _sunset = false;
    private float _progress = 0;

    private string _transitionPropertyName;
    private string _tintColorPropertyName;
    private Color _dayColor;
    private Color _sunsetColor;
    private AudioSource _outroSong;

    private void Awake() {
        _transitionPropertyName = RenderSettings.skybox.shader.GetPropertyName(4);
        _tintColorPropertyName = RenderSettings.skybox.shader.GetPropertyName(6);
        _dayColor = new Color(0.454902f, 0.5803921f, 0.5843138f);
        _sunsetColor = new Color(0.6588235f, 0.5098039f, 0.3882353f);
        _outroSong = GetComponent<AudioSource>();

        InitShader();
    }

    void Update() {
        if (_sunset && _progress < 1) {
            RenderSettings.skybox.SetFloat(_transitionPropertyName, _progress);
            RenderSettings.skybox.SetColor(_tintColorPropertyName, Color.Lerp(
               _dayColor, _sunsetColor, _progress));
            // At transitionSpeed 0.1 progress climbs from 0 to 1 in about 10 seconds; a value of 1
            // or more is never written.
            _progress += Time.deltaTime * transitionSpeed;
        }
    }

    void OnDestroy() {
        InitShader();
    }

    private void InitShader() {
        RenderSettings.skybox.SetFloat(_transitionPropertyName, 0);
        RenderSettings.skybox.SetColor(_tintColorPropertyName, _dayColor);
    }

    public void ActivateSunset() {
        _outroSong.Play();
        _sunset = true;
    }
}
