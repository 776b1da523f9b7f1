// Stand-in for AudioSource: tracks how long its clip and one-shots play; no sound is made.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        float _left = -1;
        List<float> _shots = new List<float>();

        public AudioClip clip { get; set; }
        public float pitch { get; set; } = 1;
        public bool ignoreListenerPause { get; set; }
        public bool isPlaying => _left >= 0 || _shots.Count > 0;

        public void Play()
        {
            // A disabled source is ignored silently here, while Unity logs a warning.
            if (clip != null && isActiveAndEnabled) _left = clip.length;
        }

        public void Stop()
        {
            _left = -1;
            _shots.Clear();
        }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1);

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null && isActiveAndEnabled) _shots.Add(clip.length);
        }

        void OnDisable() => Stop();

        internal override void EngineLateUpdate()
        {
            if (AudioListener.pause && !ignoreListenerPause) return;
            float dt = Time.unscaledDeltaTime * Mathf.Abs(pitch);
            if (_left >= 0) _left -= dt;
            for (int i = _shots.Count - 1; i >= 0; i--)
                if ((_shots[i] -= dt) < 0) _shots.RemoveAt(i);
        }
    }
}
