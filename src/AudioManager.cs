using UnityEngine;

public class AudioManager : MonoBehaviour {

    static private AudioManager _instance = null;
    static public AudioManager getInstance
    {
        get
        {
            //When we try to access the instance and it's null
            if (_instance == null)
            {
                //we try to find the audio manager object in the scene
                _instance = FindObjectOfType<AudioManager>();
            }
            return _instance;
        }
    }

    public AudioSource audioSource;
    //One clip for each SOUNDEFFECT, in the enum's order
    public AudioClip[] soundEffects;

    public void PlayEffect(SOUNDEFFECT effect)
    {
        audioSource.PlayOneShot(soundEffects[(int)effect]);
    }
}
