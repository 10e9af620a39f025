/*
 * Plays one-shot clips for buttons, cleared lines, placements and failed moves through one
 * AudioSource, gated by one static audio switch.
 */
using UnityEngine;

/// <summary>
/// Plays the game's sounds. While audio is off nothing plays and the background music is muted.
/// </summary>
public class SoundsManager : MonoBehaviour {
    public static SoundsManager instance;
    /// <summary>
    /// The flag is static, so it outlives any single SoundsManager and starts on.
    /// </summary>
    static bool isAudioEnabled = true;

    public AudioSource audioSource;
    public AudioClip buttonSound;
    public AudioClip lineCompletedSound;
    public AudioClip tetrimoPlacementSound;
    public AudioClip moveFailedSound;

    public static bool audioEnabled {
        get { return isAudioEnabled; }
        set {
            isAudioEnabled = value;
            // When there is no music instance, only the flag changes and muting is skipped.
            if (BackgroundMusic.instance != null) {
                BackgroundMusic.instance.audio.mute = !value;
            }
        }
    }

    void Awake() {
        instance = this;
    }

    public void PlayButtonSound() {
        Play(buttonSound);
    }

    public void PlayLineCompleted() {
        Play(lineCompletedSound);
    }

    public void PlayTetrimoPlacement() {
        Play(tetrimoPlacementSound);
    }

    public void PlayMoveFailed() {
        Play(moveFailedSound);
    }

    /// <summary>
    /// Every clip goes through here, so turning audio off silences all four sounds.
    /// </summary>
    void Play(AudioClip clip) {
        if (audioEnabled) {
            audioSource.PlayOneShot(clip);
        }
    }
}
