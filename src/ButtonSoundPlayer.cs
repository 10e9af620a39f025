/*
 * Adds the sound manager's button sound to the click event of the Button on the same object once
 * at start, then disables itself because it has no per-frame work.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ButtonSoundPlayer : MonoBehaviour
{

    Button button;
    UnityAction playSound;

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        // If no sound manager exists yet, no listener is added and the button stays silent.
        if (SoundsManager.instance != null)
        {
            playSound = new UnityAction(SoundsManager.instance.PlayButtonSound);
            button = GetComponent<Button>();
            button.onClick.AddListener(playSound);
        }
        enabled = false;
    }

}
