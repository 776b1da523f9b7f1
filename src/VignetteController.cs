/*
 * Sets a URP Vignette's intensity as the sum of a steady low-health effect and a short
 * curve-shaped pulse after damage or the Minus key.
 */
using FPSCharacterController.Scrips;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class VignetteController : MonoBehaviour {
    [SerializeField] private AnimationCurve curve;
    [SerializeField] private float damageMaxIntensity = 1f;
    [SerializeField] private float speed = 1f;
    [SerializeField] private float lowHealthIntensity = 0.1f;
    [SerializeField] private float lowHealthThreshold = 0.3f;

    private Vignette _vignette;
    private PlayerHealthManager _healthManager;
    /// <summary>
    /// -1 means no pulse; Trigger sets 0 and Update advances it to 1, about one second at speed 1.
    /// </summary>
    private float _step = -1f;

    /// <summary>
    /// Lerp clamps its factor to 0..1: with maxHealth 100 and threshold 0.3, health 30 or more
    /// gives 0 and health 15 gives 0.05.
    /// </summary>
    public void Update() {
        // Health based permanent vignette
        var lowHealthEffect = Mathf.Lerp(0, lowHealthIntensity, 1 - _healthManager.health / (_healthManager.maxHealth * lowHealthThreshold));

        var damageEffect = 0f;

        if (_step >= 0 && _step < 1) {
            _step += Time.deltaTime * speed;
            damageEffect = curve.Evaluate(_step) * damageMaxIntensity;
        }

        _vignette.intensity.value = lowHealthEffect + damageEffect;

        if (Input.GetKeyDown(KeyCode.Minus)) {
            Trigger();
        }
    }

    public void Start() {
        GetComponent<Volume>().profile.TryGet(out _vignette);
        _healthManager = GetComponent<FPSCharacterController.Scrips.PlayerHealthManager>();

        _healthManager.OnDamage += health => Trigger();
    }

    public void Trigger() {
        _step = 0;
    }
}
