/*
 * Shows a net that grows and fades, destroys itself after half a second, and passes its level to
 * each object named "Sprite…" that enters its trigger.
 */
using UnityEngine;

public class MiniGameNet : MonoBehaviour {
	int mLevel = 1;
	float mRare = 0.5f;
	
	public void InitData(int level)	{
		
		mLevel = level;
		mRare = 0.05f + level * 0.05f;
		
	}
	
	void Start () {
		Destroy(gameObject, 0.5f);
		// At level 3 the net grows to a scale of 0.8.
		TweenScale.Begin(gameObject, 0.15f, new Vector3(0.5f + mLevel * 0.1f, 0.5f + mLevel * 0.1f, 0.5f + mLevel * 0.1f));
		TweenAlpha.Begin(gameObject, 0.75f, 0.5f);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter(Collider other)	{			
		if (other.gameObject.name.StartsWith("Sprite"))
			other.gameObject.SendMessage("CollectIt", mLevel);
	}
}
