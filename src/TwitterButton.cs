/*
 * Opens the configured twitterURL when the button is clicked.
 */
using UnityEngine;

public class TwitterButton : MonoBehaviour
{
    public string twitterURL;

    public void OnClick()
    {
        Application.OpenURL(twitterURL);
    }
}
