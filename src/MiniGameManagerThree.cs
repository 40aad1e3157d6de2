/*
 * Runs a shooting mini game in which groups of monsters spawn off either side and follow random
 * horizontal paths. Holding the mouse fires a bullet toward the touch at most every 0.25 s, and
 * each shot costs the cannon level in money. AddLevel and SubLevel cycle that level through 1 to
 * 9, which sets both the shot cost and the bullet size. CreatePopCoin animates a coin and a label
 * toward the gold icon, and the money is added after one second.
 */
using UnityEngine;
using System.Collections;

public class MiniGameManagerThree : MonoBehaviour {
	
	
	public Transform Panel_Parent;
	
	public int mDepthCount = 0;
	/// <summary>
	/// Monster ids to pick from, filled in Start; GetRandomSprite needs the list to be non-empty.
	/// </summary>
	public int[] mCollectMonsterList;
	
	public UILabel Label_Money;

	public GameObject Texture_Cannon;
	public GameObject Child_Cannon;
	public UILabel Label_Cannon_Level;
	public Camera mCamera;
	
	public Transform Sprite_Gold;	
	
	public int mCurrentLevel = 1;
	
	/// <summary>
	/// Seconds left before the next shot is allowed; CheckTouch counts it down each frame.
	/// </summary>
	float mShootDelay = 0.25f;
	
	int GetRandomSprite()
	{
		int rand = Random.Range(0, mCollectMonsterList.Length);
		return (mCollectMonsterList[rand]);
	}
	
	// Use this for initialization
	void Start () {
				
		mCollectMonsterList = GameDataCenter.Instance.GetCollectMonsterList();
		
				
		StartCoroutine(CreateRandSprites());
		
		// The repeat interval is drawn only once here, so group spawns keep one fixed spacing for
		// the whole session.
		InvokeRepeating("CreateGroup", 1, Random.Range(1.0f, 3.0f));
		
		UpdateUI();
	}
	
	void UpdateUI()
	{
		Label_Cannon_Level.text = mCurrentLevel.ToString();
		Label_Money.text = GameDataCenter.Instance.mMoney.ToString();
	}
	
	void AddLevel()
	{	
		mCurrentLevel ++;
		
		// Wraps around, so going past 9 returns to 1.
		if (mCurrentLevel > 9)
			mCurrentLevel = 1;
		
		Label_Cannon_Level.transform.localScale = new Vector3(1.3f, 1.3f, 1);
		TweenScale.Begin(Label_Cannon_Level.gameObject, 0.2f, Vector3.one);
		
		UpdateUI();
	}
	
	void SubLevel()
	{
		mCurrentLevel --;
		
		// Wraps the other way, so going below 1 returns to 9.
		if (mCurrentLevel < 1)
			mCurrentLevel = 9;
			
		Label_Cannon_Level.transform.localScale = new Vector3(1.3f, 1.3f, 1);
		TweenScale.Begin(Label_Cannon_Level.gameObject, 0.2f, Vector3.one);
	
		UpdateUI();
	}
	
	// Update is called once per frame
	void Update () {
			
		
		// Adds a roughly 0.3% chance per frame of an extra group on top of the timed ones, so the
		// extra rate depends on the frame rate.
		if (Random.value < 0.003f)
			StartCoroutine(CreateRandSprites());
		
		CheckTouch();
	}
	
	
	void CheckTouch()
	{
		if (mShootDelay > 0)
			mShootDelay -= Time.deltaTime;
		
		if (Input.GetMouseButton(0) && mShootDelay <= 0)
		{
			// The delay resets as soon as the press is accepted, even if the touch or payment is
			// rejected below.
			mShootDelay = 0.25f;
			
			Vector3 touch_position = AutoScale.GetTouch(mCamera, Panel_Parent);
			
			// Touches in the bottom 80 or the top 100 units fire nothing.
			if (touch_position.y < 80 || touch_position.y > AutoScale.mAutoHeight - 100)
				return;
			

			// If AddMoneyNoSound reports failure for the level cost, no shot is fired.
			if (GameDataCenter.Instance.AddMoneyNoSound(-mCurrentLevel) == false)
				return;
			
			// Vector3.Angle gives an unsigned angle of 0 to 180 degrees from +x, so a touch at
			// (100, 100) gives 45 and the cannon turns to -45.
			float angle = Vector3.Angle(new Vector3(1, 0, 0), touch_position);
			Texture_Cannon.transform.localEulerAngles = new Vector3(0, 0, angle - 90);
			
			// Drops the barrel 20 units and tweens it back over 0.1 s.
			Child_Cannon.transform.localPosition = new Vector3(0, -20, 0);
			TweenPosition.Begin(Child_Cannon, 0.1f, Vector3.zero);
			
			GameObject new_bullet = (GameObject)Instantiate(Resources.Load("Prefabs/MiniGame_1/Mini_Bullet"));
			new_bullet.transform.parent = Panel_Parent;
			// Bullet size grows 0.05 per level, so level 1 gives 0.35 and level 9 gives 0.75.
			new_bullet.transform.localScale = new Vector3(0.3f + mCurrentLevel * 0.05f, 0.3f + mCurrentLevel * 0.05f, 0.3f + mCurrentLevel * 0.05f);
			new_bullet.transform.localPosition = new Vector3(5, 55, 0);
			
			new_bullet.GetComponent<MiniGameBullet>().InitData(touch_position, mCurrentLevel);
			
			UpdateUI();			
		}					
	}
	
	void CreateGroup()
	{
		StartCoroutine(CreateRandSprites());
	}
	
	IEnumerator CreateRandSprites()
	{
		int side = Random.value > 0.5f ? 0 : 1;
		
		Vector3 start_position = new Vector3();
		Vector3[] move_path = new Vector3[0];
		
		int sprite_id = GetRandomSprite();
		CMonster monster = TableManager.GetMonsterData(sprite_id);
		
		float scale = monster.mMonsterLevel * 0.01f + 0.5f;
		
		if (side == 0)
		{
			// Left spawns start between x -420 and -380, at a height from 400 up to 200 below the
			// scaled top, and take a rightward path.
			start_position = new Vector3(Random.Range(-420, -380), Random.Range(400, AutoScale.mAutoHeight - 200), 0);
			move_path = GetPositionList(true);
		}
		else
		{
			start_position = new Vector3(Random.Range(380, 420), Random.Range(400, AutoScale.mAutoHeight - 200), 0);
			move_path = GetPositionList(false);
		}
		
		// Integer Random.Range excludes its maximum, so a group has 1 to 4 monsters and a move
		// time of 5 to 14 s.
		int count = Random.Range(1, 5);
		
		float move_time = Random.Range(5, 15);
		
		// All members of a group share the start, the path and the time, and are spawned 0.1 to
		// 0.2 s apart.
		for (int i = 0; i < count; i ++)
		{
			CreateRandomSprite(start_position, sprite_id, move_path, monster.mMonsterLevel, move_time);		
			yield return new WaitForSeconds(Random.Range(0.1f, 0.2f));
		}
	}
	
	public void OnApplicationQuit()
	{
		
        Debug.Log(GameDataCenter.Instance.mLastRefresh.ToString());
        GameDataCenter.Instance.SaveData();
	}
	
	void CreateRandomSprite(Vector3 startPosition, int spriteID, Vector3[] movePath, int level, float moveTime)
	{		
		// A level 25 monster gets a scale of 0.25 + 0.75 = 1.0.
		float scale = level * 0.01f + 0.75f;
		
		GameObject new_sprite = (GameObject)Instantiate(Resources.Load("Prefabs/MiniGame_1/Sprite_Mini_3"));
		new_sprite.transform.parent = Panel_Parent;
		new_sprite.transform.localScale = new Vector3(scale, scale, 1);
		new_sprite.transform.localPosition = startPosition + new Vector3(Random.Range(-50, 50), Random.Range(-50, 50), 0);
		
		// Each new sprite draws one depth above the last one, so later spawns render on top; the
		// counter wraps to 0 after 10000.
		new_sprite.GetComponent<UISprite>().depth = mDepthCount;
		new_sprite.GetComponent<MiniMonsterThree>().InitObject(spriteID, movePath, level);
		new_sprite.GetComponent<MiniMonsterThree>().mManager = this;
		new_sprite.GetComponent<MiniMonsterThree>().mMoveTime = moveTime;
		
		mDepthCount ++;
		
		if (mDepthCount > 10000)
			mDepthCount = 0;
	}
	
	Vector3[] GetPositionList(bool isRight)
	{
		// Points are offsets from the origin, starting with the origin itself. Each step moves x
		// by 75 to 149 and jitters y by -100 to 99, until x passes 200 beyond the scaled width on
		// the chosen side.
		Vector3 start_position = Vector3.zero;
		
		System.Collections.Generic.List<Vector3> positions = new System.Collections.Generic.List<Vector3>();
		
		float current_width = 0;		
		
		positions.Add(start_position);
		
		if (isRight)
		{
			while (current_width < AutoScale.mAutoWidth + 200)
			{
				float add_width = Random.Range(75, 150);			
				current_width = current_width + add_width;			
				positions.Add(start_position + new Vector3(current_width, Random.Range(-100, 100), 0));			
			}
		}
		else
		{
			while (current_width > -AutoScale.mAutoWidth - 200)
			{
				float add_width = Random.Range(75, 150);			
				current_width = current_width - add_width;			
				positions.Add(start_position + new Vector3(current_width, Random.Range(-100, 100), 0));			
			}
		}
		
		return positions.ToArray();
	}
	
	void OnBack()
	{
		GlobalModule.Instance.LoadSceneN("GameMain");
	}
	
	Vector3 GetGoldPosition()
	{
		// Converts the gold icon's world position into Panel_Parent local space so that tweens
		// under that panel can target it.
		return Panel_Parent.transform.InverseTransformPoint(Sprite_Gold.position);
	}
	
	public void CreatePopCoin(int money, Vector3 pos)
	{
		GameObject pop_coin = (GameObject)Instantiate(Resources.Load("Prefabs/MiniGame_3/Sprite_Pop_Coin"));
		
		pop_coin.transform.parent = Panel_Parent;
		pop_coin.transform.localScale = Vector3.one;
		pop_coin.transform.localPosition = pos;
		
		// The coin follows a three-point path: the start, a small 5-unit dip, then the gold icon,
		// covered linearly in 1 s.
		Vector3[] move_path = new Vector3[3] { pos, pos + new Vector3(Random.Range(-5, 5), -5, 0), GetGoldPosition() };
		
		iTween.MoveTo(pop_coin, iTween.Hash("path", move_path, "movetopath", false, "islocal", true, "time", 1, "easetype", iTween.EaseType.linear));
			
		// The money is credited after the same 1 s the coin takes to reach the icon.
		StartCoroutine(AddMoney(money));
		Destroy(pop_coin, 1);
		
		
		GameObject pop_label = (GameObject)Instantiate(Resources.Load("Prefabs/MiniGame_3/Label_Pop_Coin"));
		
		pop_label.transform.parent = Panel_Parent;
		pop_label.transform.localScale = Vector3.one;
		pop_label.transform.localPosition = pos;
		TweenPosition.Begin(pop_label, 1, pos + new Vector3(0, 20, 0));
		pop_label.GetComponent<UILabel>().text = money.ToString();
		
		Destroy(pop_label, 1);
	}
	
	IEnumerator AddMoney(int money)
	{
		yield return new WaitForSeconds(1);
		
		GameDataCenter.Instance.AddMoney(money);
		// The refresh is sent by message to the object named "UIMiniGame".
		GameObject.Find("UIMiniGame").SendMessage("UpdateUI");
		
		GameObject pop_label = (GameObject)Instantiate(Resources.Load("Prefabs/MiniGame_3/Label_Pop_Coin"));
		
		pop_label.transform.parent = Panel_Parent;
		pop_label.transform.localScale = Vector3.one;
		
		// The same random x offset, from -10 to 9, is applied to both ends, so the label rises
		// straight up 20 units.
		Vector3 offset_pos = new Vector3(Random.Range(-10, 10), 0, 0);
		
		pop_label.transform.localPosition = GetGoldPosition() + offset_pos;
		TweenPosition.Begin(pop_label, 1, offset_pos + GetGoldPosition() + new Vector3(0, 20, 0));
		pop_label.GetComponent<UILabel>().text = money.ToString();
		
		Destroy(pop_label, 1);
	}
}
