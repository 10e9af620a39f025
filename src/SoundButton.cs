/*
 * A sound toggle that keeps SoundsManager.audioEnabled, the button sprite and the audioEnabled
 * PlayerPrefs string in step. Start restores the saved choice and OnClick flips it, and both
 * rewrite all three values.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundButton : MonoBehaviour
{
    Button button;

    public Sprite musicON;
    public Sprite musicOFF;

    void Awake()
    {
        button = GetComponent<Button>();
    }

    // Use this for initialization
    void Start()
    {
        // A missing key reads as "-1" and counts as on, so sound starts enabled on first launch; a
        // stored "0" or any other value turns it off.
        bool SoundButtonisOn = PlayerPrefs.GetString("audioEnabled", "-1") == "-1" ||
                PlayerPrefs.GetString("audioEnabled", "-1") == "1";

        if (SoundButtonisOn)
        {
            SoundsManager.audioEnabled = true;
            button.image.sprite = musicON;
            PlayerPrefs.SetString("audioEnabled", "1");
        }
        else
        {
            SoundsManager.audioEnabled = false;
            button.image.sprite = musicOFF;
            PlayerPrefs.SetString("audioEnabled", "0");
        }
    }


    public void OnClick()
    {
        // Decides from the saved string rather than the in-memory flag; Start writes "1" or "0"
        // before any click arrives.
        if (PlayerPrefs.GetString("audioEnabled") == "1")
        {
            // Turn off music

            SoundsManager.audioEnabled = false;
            button.image.sprite = musicOFF;
            PlayerPrefs.SetString("audioEnabled", "0");
        }
        else
        {
            // Turn on music

            SoundsManager.audioEnabled = true;
            button.image.sprite = musicON;
            PlayerPrefs.SetString("audioEnabled", "1");
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
