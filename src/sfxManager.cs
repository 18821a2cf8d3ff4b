/*
 * Keeps one sfxManager alive across scene loads, reachable through the static soundManager field.
 */
using UnityEngine;

public class sfxManager : MonoBehaviour
{
    public AudioSource Audio;
    public AudioClip Clip;
    public static sfxManager soundManager;
    public float sfxVolume;

    public void Awake() 
    { 
        // A later copy destroys its own object, so the first one stays.
        if (soundManager != null && soundManager != this){
            Destroy(gameObject); 
        } else{ 
            soundManager = this; 
            DontDestroyOnLoad(this); 
        } 
    }
}
