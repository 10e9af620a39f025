/*
 * Opens the device mail client addressed to emailAddress when clicked.
 */
using UnityEngine;

public class EmailButton : MonoBehaviour
{

    public string emailAddress;


    public void OnClick()
    {
        Application.OpenURL("mailto:" + emailAddress);
    }
}
