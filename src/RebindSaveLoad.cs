/*
 * Keeps input binding overrides in PlayerPrefs as JSON, loading them on enable and saving them on
 * disable.
 */
using FPSCharacterController.Scrips;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using TMPro;

public class RebindSaveLoad : MonoBehaviour
{

    public UnityEngine.InputSystem.InputActionAsset actions;
    
    public void OnEnable()
    {
        Debug.Log("Loading bindings (from persistence)");
        string rebinds = PlayerPrefs.GetString("rebinds");
        // GetString returns an empty string for a missing key, so a first run keeps the default
        // bindings.
        if (!string.IsNullOrEmpty(rebinds))
        {
            actions.LoadBindingOverridesFromJson(rebinds);
        }
    }

    public void OnDisable()
    {
        Debug.Log("Saving bindings (to persistence)");
        var rebinds = actions.SaveBindingOverridesAsJson();
        PlayerPrefs.SetString("rebinds", rebinds);
    }
}
