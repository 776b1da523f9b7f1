/*
 * Settings panel that returns to the main menu when Cancel is pressed and sets
 * AudioListener.volume from a slider and a mute toggle.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenu : MonoBehaviour
{
    [SerializeField] private GameObject mainMenu;
    [SerializeField] private Slider volumeSlider;
    [SerializeField] private Toggle muteToggle;

    void Start() {

    }

    // Update is called once per frame
    void Update() {
        if (Input.GetButton("Cancel")) {
            gameObject.SetActive(false);
            mainMenu.SetActive(true);
        }
    }

    public void ToggleMute(bool isMuted) {
        // Unmuting restores the slider's current value, not a saved one.
        AudioListener.volume = isMuted ? 0 : volumeSlider.value;
    }

    public void UpdateVolume(float newVolume) {
        AudioListener.volume = newVolume;
        muteToggle.isOn = false;
    }
}
