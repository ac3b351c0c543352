/*
 * Plays one-shot sound effects through the AudioSource on the same object. The first instance to
 * run Start registers itself in the static Instance, and any later one destroys its own
 * GameObject.
 */
using UnityEngine;

public class GamePlaySoundManagerScript : MonoBehaviour
{
    public static GamePlaySoundManagerScript Instance;

    public AudioClip buttonClick;
    public AudioClip conveyorBelt;
    public AudioClip itemDrop;
    public AudioClip punch;
    public AudioClip robotComplete;
    AudioSource soundEffectAudio;

    void Start()
    {
        if (Instance == null)
            Instance = this;
        else if (Instance != this)
            Destroy(gameObject);

        soundEffectAudio = GetComponent<AudioSource>();
    }

    void Update()
    {
        
    }
    
    public void PlayOneShot(AudioClip clip)
    {
        // PlayOneShot on a single source lets several clips overlap, such as punches during the
        // conveyor sound.
        soundEffectAudio.PlayOneShot(clip);
    }

}
