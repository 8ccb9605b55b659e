/*
 * Plays sound effects loaded by name from Resources under Sounds/, through one AudioSource on a
 * shared object that is made on the first use of Instance; a pitch set by one call stays for the
 * next.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    static AudioManager _instance;
    public static AudioManager Instance
    {
        get
        {
            // Created on first use and kept across scene loads, like ServerNotice.
            if (_instance == null)
            {
                GameObject obj = new GameObject("AudioManager");
                _instance = obj.AddComponent<AudioManager>();
                _instance.audioSource = obj.AddComponent<AudioSource>();
                DontDestroyOnLoad(obj);
            }
            return _instance;
        }
    }

    AudioSource audioSource;

    public void PlaySe(string seName, float pitch, float volume)
    {
        audioSource.pitch = pitch;
        audioSource.PlayOneShot(Resources.Load<AudioClip>("Sounds/" + seName), volume);
    }
}
