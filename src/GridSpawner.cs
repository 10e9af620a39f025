using UnityEngine;

/// <summary>
/// Holds no behaviour; the grid is built by Grid itself.
/// </summary>
public class GridSpawner : MonoBehaviour {
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
