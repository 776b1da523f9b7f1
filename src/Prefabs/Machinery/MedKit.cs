/*
 * A reusable heal station that, after each use, stays unavailable until a countdown ticked down in
 * Update reaches zero.
 */
using FPSCharacterController.Scrips;
using UnityEngine;

namespace Prefabs.Machinery
{
    public class MedKit : Interactible
    {
        [SerializeField] private float timeoutDuration = 5f;
        
        private float _timeout;
        private AudioSource _audioSource;
        private void Start()
        {
            _audioSource = GetComponent<AudioSource>();
        }

        private void Update()
        {
            if (_timeout > 0)
            {
                _timeout -= Time.deltaTime;
            }
        }

        public override bool CanInteract(PlayerInteraction interaction)
        {
            // Replaces the inventory check, so the medkit has no item requirements.
            return _timeout <= 0;
        }

        public override string GetDescription(PlayerInteraction interaction)
        {
            if (!CanInteract(interaction))
            {
                return "Wait until the medkit is restocked";
            }

            return "Heal yourself";
        }

        public override void Interact(PlayerInteraction interaction)
        {
            // Queues 30 health over 10 seconds, which is 3 per second.
            interaction.GetComponent<PlayerHealthManager>().Heal(30f, 10f);
            // Added rather than assigned, so a slightly negative leftover shortens the next wait;
            // for example, -0.01 gives 4.99 seconds.
            _timeout += timeoutDuration;
            _audioSource.Play();
        }
    }
}
