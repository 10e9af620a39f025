/*
 * Keeps one music player alive across scene loads. The first instance claims the static slot and
 * survives; any later copy destroys itself before it can start playback.
 */
using UnityEngine;

public class BackgroundMusic : MonoBehaviour
{

    public static BackgroundMusic instance;

    public AudioSource audio;

    void Awake()
    {
        if (instance != null)
        {
            GameObject.Destroy(gameObject);
            return;
        }
        else
        {
            instance = this;
        }

        GameObject.DontDestroyOnLoad(gameObject);
    }

    // Use this for initialization
    void Start()
    {
        audio.Play();
    }

}
