/*
 * Destroys its GameObject once the attached AudioSource has played and then stopped. Update first
 * waits to see isPlaying go true, so a source that has not started yet is not removed on the first
 * frame.
 */
using UnityEngine;

public class AudioAutokiller : MonoBehaviour 
{
    private AudioSource source;
    private bool startedPlaying;

    private void Start()
    {
        source = GetComponent<AudioSource>();
    }

    private void Update()
    {
        if (!startedPlaying)
        {
            if (source.isPlaying)
            {
                startedPlaying = true;
            }

            return;
        }

        if (!source.isPlaying)
        {
            Destroy(gameObject);
        }
    }
}
