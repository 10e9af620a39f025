using UnityEngine;

public class FacebookButton : MonoBehaviour
{
    public string facebookPageUrl;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Hands facebookPageUrl to the system to open.
    /// </summary>
    public void OnClick()
    {
        Application.OpenURL(facebookPageUrl);
    }
}
