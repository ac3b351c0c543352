/*
 * Keeps one static instance that plays clips through its object's AudioSource. Start assigns
 * Instance only if none exists, and a later copy destroys its whole GameObject.
 */
using UnityEngine;

public class ToolAudioManagerScript : MonoBehaviour
{
    public static ToolAudioManagerScript Instance;

    //CLIP REFERENCES

    public AudioClip drill;
    public AudioClip oil;
    public AudioClip extinguisher;
    public AudioClip hammer;
    public AudioClip wrench;
    public AudioClip tape;
    public AudioClip screwdriver;
    public AudioClip lollipop;
    public AudioClip powerCharger;
    public AudioClip reboot;


    private AudioSource toolEffectAudio;

    void Start()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(this.gameObject);
        }

        toolEffectAudio = GetComponent<AudioSource>();
    }

    void Update()
    {

    }

    /// <summary>
    /// One-shot playback lets overlapping clips mix on the same source.
    /// </summary>
    public void PlayOneShot(AudioClip clip)
    {
        toolEffectAudio.PlayOneShot(clip);
    }
}
