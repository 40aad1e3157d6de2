/*
 * Drives an item that falls each frame at a speed set by its slot index, growing as it descends,
 * until it snaps onto its slot position. Its sprite is set on the first Update after enabling.
 * MoveLeft and MoveRight slide it off and return it to the manager's pool after 0.6 s, and a click
 * passes it to CollectEgg.
 */
using UnityEngine;

public class MiniMonsterOne : MonoBehaviour {
	public int mSpriteType;
	public int mTargetIndex = 1;
	public bool mIsMoving = true;
	public Vector3 mTargetPosition = new Vector3();
	public Vector3 mTargetScale = new Vector3();
	public float mMoveTime = 0.2f;
	public MiniGameManagerOne mManager;
	private float mMoveSpeed;
	
	bool mInScene = true;
	bool mIsInit;
	bool mMoving;
	
	public void InitMonster(int targetIndex, int spriteType)
	{						
		mSpriteType = spriteType;
		mTargetIndex = targetIndex;		
		// Slot height rises with the index but flattens out: index 5 gives 115 + 350 - 45 = 420,
		// and z holds the index.
		mTargetPosition = new Vector3(0, 115 + targetIndex * 70 - targetIndex * targetIndex * 1.8f, targetIndex);
		mMoveTime = (16 - targetIndex) * 0.07f;
		// Lower indices fall faster: index 0 moves at 640 units per second and index 15 at 415.
		mMoveSpeed = (400 + (16 - targetIndex) * 15);
		mTargetScale = new Vector3(1.05f - targetIndex * 0.04f, 1.05f - targetIndex * 0.04f, 1);
		
		// Lower indices draw above higher ones, and sliding items use depth 55 to stay on top.
		GetComponent<UISprite>().depth = 50 - targetIndex;
		
		transform.parent.GetComponent<UIPanel>().Refresh();
		
		mInScene = true;		
	}
	
	public void MoveLeft()
	{		
		GetComponent<UISprite>().depth = 55;

		TweenPosition.Begin(gameObject, 0.5f, new Vector3(-350, -90, 0));
		Invoke("RemoveSelf", 0.6f);
		mInScene = false;
	}
	
	public void MoveRight()
	{
		GetComponent<UISprite>().depth = 55;
		TweenPosition.Begin(gameObject, 0.5f, new Vector3(350, -90, 0));		
		Invoke("RemoveSelf", 0.6f);
		mInScene = false;
	}
		
	public void SetSprite()
	{
		
	}
	
	void Start () {
		
	}
	
	
	

	void OnEnable () {		
		mIsInit = false;
	}
		
	void Init()
	{
		if (mIsInit)
			return;
		
		mIsInit = true;
		
		// Types of 100 and above use the big egg sprite numbered from the type minus 100.
		if (mSpriteType < 100)
			GetComponent<UISprite>().spriteName = "Little game_sprite_" + mSpriteType.ToString();		
		else
			GetComponent<UISprite>().spriteName = "Big_egg_" + (mSpriteType - 100).ToString();
		
		GetComponent<UISprite>().MakePixelPerfect();
		
		transform.localScale = new Vector3(0.5f, 0.5f, 1);
		MoveToTarget();
	}
	
	
	void MoveToTarget()
	{
		mMoving = true;
		
	}
	
	
	void Update () {
		
		Init();
		
		if (mInScene) {
			
			transform.localPosition += new Vector3(0, -mMoveSpeed * Time.deltaTime, 0);
			
			// Scale maps y 760 to 0.5 and y 183 to 1.0 linearly.
			float scale = (1 - (transform.localPosition.y - 183) / (760 - 183)) * 0.5f + 0.5f;
			transform.localScale = new Vector3(scale, scale, 1);
			
			// Snaps to the slot when within 10 units or once past it, so a long frame cannot carry
			// the item below its slot.
			if ((Vector3.Distance(transform.localPosition, mTargetPosition) < 10) || transform.localPosition.y < mTargetPosition.y )
			{						
				mMoving = false;			
				transform.localPosition = mTargetPosition;
			}
		}		
	}
	
	
	void MoveNext()
	{		
		// Moves to the next lower slot index and recomputes the target, speed, scale and depth.
		mTargetIndex --;
		InitMonster(mTargetIndex, mSpriteType);
		mMoveTime = 0.1f;			
		MoveToTarget();
	}
	
	void OnClick()
	{				
		Debug.Log("collect");
		mManager.CollectEgg(gameObject);						
	}
	
	void RemoveSelf()
	{
		mManager.RemoveObjectFromPool(gameObject);
	}
}
