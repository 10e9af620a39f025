using UnityEngine;

/// <summary>
/// Holds four sprites; this class does nothing with them itself.
/// </summary>
public class Jili : MonoBehaviour
{


    public Sprite good;
    public Sprite nice;
    public Sprite great;
    public Sprite perfect;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
