using UnityEngine;

/// <summary>Plays the game's sounds through its AudioSource.</summary>
public class SoundEventManager : MonoBehaviour {

    public static SoundEventManager I;

    public AudioSource source;

    void Awake()
    {
        I = this;
    }

    public void Play(AudioClip clip)
    {
        source.clip = clip;
        source.Play();
    }
}
