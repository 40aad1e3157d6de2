/*
 * Drives a falling item in the catching game. After SetData, its first Update sets the sprite and
 * places it at a random x along the top; each frame after that it drops 500 units per second.
 * Within 50 units of the manager's net it is caught, either as a coin worth 2 or as an egg saved
 * to the player's data. Below y -100 it takes one second off the timer.
 */
using UnityEngine;

public class MiniMonsterTwo : MonoBehaviour {
	
	public int mType = 0;
	public int mMoveSpeed = 100;
	public int mSpriteID;
	
	bool isInit;
	
	public MiniGameManagerTwo mManager;
	
	void Start () {
	
	}
	
	public void SetData(int type, int spriteID, int depth)
	{
		mType = type;
		mSpriteID = spriteID;
		GetComponent<UISprite>().depth = depth;
		
		isInit = false;
	}
	
	void Init()
	{
		if (isInit)
			return;
		
		isInit = true;
		
		UpdateUI();
		
		mMoveSpeed = 500;
		
		// The spawn x stays 50 units inside each side edge.
		transform.localPosition = new Vector3(Random.Range(-AutoScale.mAutoWidth / 2 + 50, AutoScale.mAutoWidth / 2 - 50), AutoScale.mAutoHeight, 0);

	}
	
	// Update is called once per frame
	void Update () {
	
		Init();
		CheckUpdate();
	}
	
	void CheckUpdate() {
		
		// A catch parks the item at (9999, 9999) with zero speed, so the miss check below cannot
		// also fire in the same frame.
		if (Vector3.Distance(transform.localPosition, mManager.Texture_Net.transform.localPosition) < 50)
			CollectIt();
		
		transform.localPosition += new Vector3(0, -mMoveSpeed * Time.deltaTime, 0);
		
		if (transform.localPosition.y < -100)
		{
			mManager.mTickCount --;
			RemoveSelf();			
			
			OOAudioPlayer.Instance.PlaySound("Sound_Click_Wrong");
		}
	}
	
	void UpdateUI()
	{
		if (mType == 0) //coin
		{
			GetComponent<UISprite>().atlas = GlobalModule.mSpriteAtlas;
			GetComponent<UISprite>().spriteName = "Sprite_" + mSpriteID.ToString() + "_1";
			GetComponent<UISprite>().MakePixelPerfect();
			transform.localScale = new Vector3(1.5f, 1.5f, 1);
		}
		else if (mType == 1) //egg
		{
			Debug.Log("Egg!!!!!");
			GetComponent<UISprite>().atlas = GlobalModule.mSpriteAtlas;
			GetComponent<UISprite>().spriteName = "Egg_" + mSpriteID.ToString();
			GetComponent<UISprite>().MakePixelPerfect();
			transform.localScale = new Vector3(2f, 2f, 1);
		}
	}
	
	void CollectIt()
	{		
		RemoveSelf();
		
		if (mType == 0)
		{
			mManager.AddMoney(2);

			mManager.CreateGold();			
		}			
		else
		{
			mManager.CreateEgg(mSpriteID);
			
			
			OEgg new_egg = new OEgg();
			new_egg.mEggID = mSpriteID;
			// The egg's mother is a random monster from the manager's list.
			new_egg.mMotherID = mManager.GetRandomMonster();	
			new_egg.mPropertyString = "_Bag_";	
			
			GameDataCenter.Instance.AddEgg(new_egg);
		}
		
		OOAudioPlayer.Instance.PlaySound("Sound_Collect");
		
	}
	
	void RemoveSelf()
	{
		// Parking the item far away with zero speed keeps it out of net range while it waits in
		// the pool.
		transform.localPosition = new Vector3(9999, 9999, 0);
		mMoveSpeed = 0;
		
		mManager.RemoveObjectFromPool(gameObject);
	}
}
