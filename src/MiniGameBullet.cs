/*
 * Flies a shot from its spawn point to the target that InitData sets, then replaces itself with a
 * net that carries its level. The swap happens either on arrival or when the shot first touches an
 * object whose name starts with "Sprite". mRunning keeps the timed swap and the trigger swap from
 * both happening.
 */
using UnityEngine;

public class MiniGameBullet : MonoBehaviour {
	Vector3 mEndPosition = Vector3.zero;
	
	public int mLevel = 1;
	
	bool mRunning = true;
	
	// Use this for initialization
	void Start () {
		
		float distance = Vector3.Distance(transform.localPosition, mEndPosition);		
		// Travel time keeps the speed at 700 units per second, so a target 350 units away takes
		// 0.5 s.
		float move_time = distance / 700.0f;
		
		TweenPosition.Begin(gameObject, move_time, mEndPosition);
		
		Invoke("CreateNet", move_time);
	}
	
	void CreateNet()
	{
		mRunning = false;
		GameObject new_net = (GameObject)Instantiate(Resources.Load("Prefabs/MiniGame_1/Mini_Net"));
		new_net.transform.parent = transform.parent;
		new_net.transform.localScale = new Vector3(0.2f, 0.2f, 1);
		new_net.transform.localPosition = transform.localPosition;
		new_net.GetComponent<MiniGameNet>().InitData(mLevel);
		
		Destroy(gameObject);
	}
	
	public void InitData(Vector3 vc3, int level)
	{
		mEndPosition = vc3;
		mLevel = level;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter(Collider other)	{			
		if (mRunning && other.gameObject.name.StartsWith("Sprite"))
			CreateNet();
	}
}
