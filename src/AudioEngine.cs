/*
 * Plays one-shot sound effects through an array of audio sources picked by index, and exposes the
 * clips as fields. GetInstance returns the object that Awake stored.
 */
using UnityEngine;

public class AudioEngine : MonoBehaviour
{
    static private AudioEngine instance = null;
    [Header("Audio Sources")]
    public AudioSource[] audioEffectSource;


    [Header("Audio Effects")]
    public AudioClip afx_carAppear;
    public AudioClip afx_carDisappear;
    public AudioClip afx_promotion;
    public AudioClip afx_levelUp;
    public AudioClip afx_trafficLightOn;
    public AudioClip afx_trafficLightOff;
    public AudioClip afx_powerup;
    public AudioClip afx_abilitySelect;

    public AudioClip afx_gameover;

    static public AudioEngine GetInstance()
    {
        return instance;
    }

    void Awake() {
        
        instance = this;

    }

    public void PlayAudioEffect(int asIndex, AudioClip audioClip, bool randomizePitch = false)
    {
        if (randomizePitch)
        {
            // Pitch varies by up to five percent either way. Without randomizing, it is set back
            // to 1 so an earlier random pitch does not carry over.
            float pitch = Random.Range(0.95f, 1.05f);
            audioEffectSource[asIndex].pitch = pitch;
        }
        else
        {
            audioEffectSource[asIndex].pitch = 1.0f;
        }
        audioEffectSource[asIndex].PlayOneShot(audioClip);


    }
}
