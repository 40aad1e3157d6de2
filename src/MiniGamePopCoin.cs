using UnityEngine;

/// <summary>
/// Has no behaviour; it only marks a pop-coin object.
/// </summary>
public class MiniGamePopCoin : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
