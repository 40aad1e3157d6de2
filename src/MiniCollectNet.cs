using UnityEngine;

public class MiniCollectNet : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Only objects whose name begins with "Sprite" receive CollectIt.
	/// </summary>
	void OnTriggerStay(Collider other)	{			
		if (other.gameObject.name.StartsWith("Sprite"))
			other.gameObject.SendMessage("CollectIt");		
	}
}
