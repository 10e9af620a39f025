using UnityEngine;
using UnityLibrary;

public class RateButton : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Opens the rating flow through the shared RateManager.
	/// </summary>
	public void OnClick() {
		
		RateManager.instance.rateGame();
	}
}
