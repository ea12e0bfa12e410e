/*
 * Plays sound effects through the AudioSource components on one persistent object. StartSound
 * rewinds a source already past 0.1 s back to 0.02 s instead of restarting it, and plays it
 * otherwise.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SfxManager : MonoBehaviour
{
    public static SfxManager instance;
    AudioSource[] source;

    void Start()
    {
        if(instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);

            source = GetComponents<AudioSource>();
        }
    }

    public void StartSound(int index)
    {
        if (source[index].isPlaying)
        {
            if (source[index].time >= 0.1f)
                source[index].time = 0.02f;
        }
        else
        {
            source[index].Play();
        }
    }
}
