using UnityEngine;

/// <summary>
/// The score pop-up's sprites; Grid picks one by the number of lines cleared.
/// </summary>
public class Defen : MonoBehaviour {
    public Sprite add10Score;
    public Sprite add20Score;
    public Sprite add30Score;
}
