using UnityEngine;


/// <summary>
/// Sprites placed one sorting order below this one are drawn behind it, which dims them.
/// </summary>
public class TutorialShadow : MonoBehaviour {
	
	SpriteRenderer sr;
	
	public int SortingOrder {
		get { return sr.sortingOrder; }
		set { sr.sortingOrder = value; }
	}
	
	
	void Awake() {
		sr = GetComponent<SpriteRenderer>();
	}
	
	// Use this for initialization
	void Start () {
		
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
