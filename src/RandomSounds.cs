/*
 * Plays a random clip from sounds at a random pitch between 0.8 and 1.2 after a 2 to 20 second
 * wait, repeating forever because each run of the coroutine starts the next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RandomSounds : MonoBehaviour
{
    public AudioClip[] sounds;

    private AudioSource source;
    
    // Start is called before the first frame update
    void Start()
    {
        source = GetComponent<AudioSource>();
        StartCoroutine(PlayRandomSound());
    }

    IEnumerator PlayRandomSound()
    {
        yield return new WaitForSeconds(Random.Range(2f, 20f));
        source.pitch = Random.Range(0.8f, 1.2f);
        source.PlayOneShot(sounds[Random.Range(0, sounds.Length)]);
        StartCoroutine(PlayRandomSound());
    }
}
