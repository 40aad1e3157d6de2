/*
 * Falling food pickup: starts moving with gravity and a random sideways speed, shows the sprite
 * for its ID, and feeds the first monster sprite it touches before fading away.
 */
using UnityEngine;

public class FoodLogic : MoveObject 
{
	public UISprite Sprite_Food;
	
	public int mFoodID = 1;
	
	int[] mFoodGroup = new int[]{ 1,10,50,100,200,400 };		
	
	void Start () 
	{
		mIsMotion = true;
		mGravity = 50;
		mHSpeed = Random.Range(-100,100);
		UpdateUI();
	}
	
	void Update () 
	{
		MotionUpdate();
	}
	
	void UpdateUI() 
	{
		Sprite_Food.spriteName = "Game_food_"+mFoodID;
		Sprite_Food.MakePixelPerfect();
	}
	
	public override void ChildOnCollisionStay (Collision collisionInfo) 
	{
		if(collisionInfo.gameObject.name.StartsWith("MonsterSprite"))
		{
			gameObject.collider.enabled = false;
			mIsMotion = false;
			// The amount comes from mFoodGroup by ID, so ID 1 sends 10.
			collisionInfo.gameObject.SendMessage("AddFood", mFoodGroup[mFoodID], SendMessageOptions.DontRequireReceiver);
			Destroy(gameObject, 2.0f);
			
			TweenAlpha.Begin (Sprite_Food.gameObject, 2f, 0);
			
		}
	}
}
