using FPSCharacterController.Scrips;
using UnityEngine;

public class HandleCriticalHealth : MonoBehaviour
{
    //components
    private AudioSource _audioSource;

    [SerializeField]
    private PlayerHealthManager playerHealthManager;

    // Start is called before the first frame update
    private void Start()
    {
        _audioSource = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    private void Update()
    {
        // Restarts the clip whenever it finishes while health stays critical, so it loops without
        // setting loop on the source; the clip plays to its end after health recovers.
        if (!_audioSource.isPlaying && playerHealthManager.hasCriticalHealthCondition)
        {
            _audioSource.Play();
        }
    }
}
