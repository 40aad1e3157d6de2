/*
 * Runs a 60-second catching mini game. After the start panel slides away, items fall from the top
 * every 0.5 s, plus random extras, and the net follows the held pointer horizontally. Items come
 * from a reuse pool and, when caught, call back AddMoney, CreateGold or CreateEgg; missed items
 * cut the timer. When the timer runs out, mGameState becomes 2 and the lose panel drops in. The
 * state is 0 when paused and 1 while running.
 */
using UnityEngine;
using System.Collections.Generic;

public class MiniGameManagerTwo : MonoBehaviour {
	public Transform Panel_Parent;
	
	public int mGameState;
	public int[] mMonsterList;
	
	/// <summary>
	/// Money earned in this round, shown on the end panel.
	/// </summary>
	int mEarnMoney;
	
	public UISlider Bar_Time;
	
	public Camera mCamera;

	public int mMonsterCount;
	
	public Transform Texture_Net;

	
	public List<GameObject> Object_Pool = new List<GameObject>();

	
	/// <summary>
	/// Count of AddMoney calls this round, which decides egg eligibility in GetRandomEgg.
	/// </summary>
	int mCollectMonsterCount;
	public int mEggCount;
	public UILabel Label_Money;
	public UILabel Label_EggCount;



	public UILabel Label_End_Money;
	public UILabel Label_End_EggCount;
	
	public GameObject Texture_Left, Texture_Right;
	public GameObject Panel_Start;
	public GameObject Panel_Lose;
	
	public GameObject Panel_Pause;

	
	public GameObject Prefab_Sprite_Gold;
	public GameObject Prefab_Sprite_Egg;
	
	public Transform Panel_Pop;

	/// <summary>
	/// Seconds left in the round; MiniMonsterTwo also subtracts one for each missed item.
	/// </summary>
	public float mTickCount = 60;

	// Use this for initialization
	void Start () {
		
		UpdateUI();
		
		OOAudioPlayer.Instance.PlayMusic("Music_Game_2");
	}
	
	void OnEnable()
	{		
		mMonsterList = GameDataCenter.Instance.GetCollectMonsterList();
	}
	
	
	void StartGame()
	{
		mCollectMonsterCount = 0;
		mEarnMoney = 0;
		mEggCount = 0;
		// The first item spawns at once, then one every 0.5 s until the CancelInvoke at time-out.
		InvokeRepeating("RepeatMonster", 0, 0.5f);
		
		mGameState = 1;		
		
		mTickCount = 60;		
	}
	
	int GetRandomEgg()
	{
		// Relative weights for egg kinds 1 to 8, so lower kinds are likelier.
		float[] egg_probability = new float[8] {100, 80, 70, 60, 50, 40, 30, 20 };
		
		int egg_index = -1;
		
		// An egg needs more than 20 catches, at most one egg per further 20 catches, and then a
		// 30% roll. For example, 45 catches with 1 egg gives (45-20)/20 = 1.25 >= 1, which passes.
		if ((mCollectMonsterCount > 20) && (((mCollectMonsterCount - 20) / 20.0f) >= mEggCount) && (Random.value < 0.3f))
		{					
			// Kinds unlock one per egg: with 2 eggs so far, kinds 1 to 3 are open with cumulative
			// weights 100, 180 and 250, so a roll of 190 gives kind 3.
			int available_egg = Mathf.Min(8, mEggCount + 1);
			
			float total_probability = 0;
			
			for (int i = 0; i < available_egg; i ++)
				total_probability += egg_probability[i];
			
			float result = Random.Range(0, total_probability);
			
			float temp_value = 0;
			
			for (int i = 0; i < available_egg; i ++)
			{
				temp_value += egg_probability[i];
				
				if (result <= temp_value)						
				{
					egg_index = i + 1;
					break;
				}
			}	
		}
		
		// A result of -1 means a normal coin.
		return (egg_index);
	}
	
	void RepeatMonster()
	{		
		CreateRandomMonster();
	}
	
	public void UpdateBarTime()
	{
		// The bar never shows below 8%, even when no time is left.
		Bar_Time.value = Mathf.Max(mTickCount / 60.0f, 0.08f);
	}
	
	// Update is called once per frame
	void Update () {
	
		if (mGameState == 1)
		{
			
			
			// Adds a roughly 1% chance per frame of an extra item, so the extra rate varies with
			// the frame rate.
			if (Random.value < 0.01f)
				CreateRandomMonster();
				
			mTickCount -= Time.deltaTime;
			
			if (mTickCount <= 0)
			{				
				Debug.Log("oo");
				mGameState = 2;
				// Stops the scheduled spawns, and state 2 also halts the random spawns and the
				// countdown.
				CancelInvoke("RepeatMonster");
				ShowLose();
				
				
					}
			
			UpdateBarTime();
			

		}
		
		if (Input.GetMouseButton(0))
			UpdateNet();
	}
	
	public int GetRandomMonster()
	{
		int rand = Random.Range(0, mMonsterList.Length);
		return (mMonsterList[rand]);
	}
	
	void CreateRandomMonster()
	{			
		GameObject new_monster = GetObjectFromPool();
	
		mMonsterCount ++;
				
		// mEggCount rises when an egg is spawned, whether or not it is caught.
		int egg_index = GetRandomEgg();
				
		if (egg_index == -1)
		{
			// mMonsterCount doubles as the draw depth, so newer items render on top; it wraps
			// after 10000.
			new_monster.GetComponent<MiniMonsterTwo>().SetData(0, GetRandomMonster(), mMonsterCount);
			new_monster.GetComponent<MiniMonsterTwo>().mManager = this;
		}			
		else
		{
			mEggCount ++;
			new_monster.GetComponent<MiniMonsterTwo>().SetData(1, egg_index, mMonsterCount);			
			new_monster.GetComponent<MiniMonsterTwo>().mManager = this;
		}
						
		if (mMonsterCount > 10000)
			mMonsterCount = 0;
	}
	
	void UpdateNet()
	{	
		// Touches in the top 100 units do not move the net.
		if (AutoScale.GetTouch(mCamera, Panel_Parent).y > AutoScale.mAutoHeight - 100)
			return;
		
		if (Time.timeScale == 0)
			return;

		if (mGameState != 1) 				
			return;
		
		Vector3 touch_position = AutoScale.GetTouch(mCamera, Panel_Parent);
		// The net follows only the touch x; its height stays fixed at 200.
		Texture_Net.transform.localPosition = new Vector3(touch_position.x, 200, 0);
	}
	
	public void UpdateUI()
	{
		Label_Money.text = GameDataCenter.Instance.mMoney.ToString();
		Label_EggCount.text = mEggCount.ToString();
		
		
		Label_End_Money.text = "X " + mEarnMoney.ToString();
		Label_End_EggCount.text = "X " + mEggCount.ToString();
	}
	
	public void AddMoney(int money)
	{
		mCollectMonsterCount ++;
		mEarnMoney += money;
		GameDataCenter.Instance.AddMoney(money);
		
		UpdateUI();
	}
		
	
	void OnStartGame()
	{
		// The game starts 0.5 s later, matching the delay before the help textures slide off.
		Invoke("StartGame", 0.5f);	
		HideHelpPanel();
	}
	
	void HideHelpPanel()
	{		
		iTween.MoveTo(Texture_Left, iTween.Hash("position", new Vector3(-1000, 0, 0), "time", 0.5f, "easetype", iTween.EaseType.linear, "delay", 0.5f, "islocal", true));
		iTween.MoveTo(Texture_Right, iTween.Hash("position", new Vector3(1000, 0, 0), "time", 0.5f, "easetype", iTween.EaseType.linear, "delay", 0.5f, "islocal", true));
		
		
		// The start panel dips 15 units, then flies up to 1500 over 0.9 s.
		Vector3[] move_path = new Vector3[3] { new Vector3(0, 0, 0), new Vector3(0, -15, 0), new Vector3(0, 1500, 0) };
		iTween.MoveTo(Panel_Start, iTween.Hash("path", move_path, "movetopath", false, "time", 0.9f, "islocal", true, "easetype", iTween.EaseType.linear));
	}
	
	public void ShowLose()
	{
		Panel_Lose.SetActive(true);
		
		OOAudioPlayer.Instance.StopMusic();
		OOAudioPlayer.Instance.PlaySound("Music_Game_End");

		// The lose panel falls from 1200, overshoots to -15, then settles at 0.
		Vector3[] move_path = new Vector3[3] { new Vector3(0, 1200, -500), new Vector3(0, -15, -500), new Vector3(0, 0, -500) };
		iTween.MoveTo(Panel_Lose, iTween.Hash("path", move_path, "movetopath", false, "time", 0.9f, "islocal", true, "easetype", iTween.EaseType.linear));
	}
	
	public void OnBack()
	{
        GameDataCenter.Instance.mLastRefresh = System.DateTime.Now;
		// Restores the time scale in case the game was paused before leaving.
		Time.timeScale = 1;
		OOAudioPlayer.Instance.StopMusic();
		GlobalModule.Instance.LoadSceneN("GameMain");
	}
	
	public void OnBtnPause()
	{
		Time.timeScale = 0;
		// State 0 stops the countdown, the random spawns and net movement.
		mGameState = 0;
		
		Panel_Pause.SetActive(true);
	}
	
	public void OnContinue()
	{
		Time.timeScale = 1;
		
		HidePause();
		
		mGameState = 1;		
	}
	
	public void HidePause()
	{		
		Panel_Pause.SetActive(false);
	}
	
	/// <summary>
	/// Reuses the first inactive pooled object and reactivates it; otherwise it creates one parked
	/// at (9999, 9999) and adds it to the pool. Callers then call SetData, which makes the item
	/// reposition on its next Update.
	/// </summary>
	public GameObject GetObjectFromPool()
	{
		GameObject new_object = null;
		
		foreach (GameObject s in Object_Pool)
		{			
			if (s.activeSelf == false)
			{
				new_object = s;
				break;
			}
		}
		
		if (!new_object)
		{
			new_object = (GameObject)Instantiate(Resources.Load("Prefabs/MiniGame_1/Sprite_Mini_2"));
			new_object.transform.parent = Panel_Parent;
			new_object.transform.localPosition = new Vector3(9999, 9999, 0);
			new_object.transform.localScale = Vector3.one;
		
			Object_Pool.Add(new_object);
		}
		else
		{
			new_object.SetActive(true);
		}
		
		
		return (new_object);
	}
	
	public void RemoveObjectFromPool(GameObject removeObj)
	{
		// The object is only deactivated and stays in Object_Pool for reuse.
		removeObj.SetActive(false);
	}
	
	public void CreateEgg(int eggIndex)
	{
		GameObject pop_egg = (GameObject)Instantiate(Prefab_Sprite_Egg);
		
		pop_egg.transform.parent = Panel_Pop;
		pop_egg.transform.localScale = Vector3.one;
		// The egg pops 80 units above the net and heads for y 320, but it is destroyed at 0.8 s,
		// before the 1 s tween ends.
		pop_egg.transform.localPosition = Texture_Net.transform.localPosition + new Vector3(0, 80, 0);
		TweenPosition.Begin(pop_egg, 1, new Vector3(Texture_Net.transform.localPosition.x, 320, 0));
		pop_egg.SetActive(true);
		
		pop_egg.GetComponent<UISprite>().atlas = GlobalModule.mSpriteAtlas;
		pop_egg.GetComponent<UISprite>().spriteName = "Egg_" + eggIndex.ToString();
		pop_egg.GetComponent<UISprite>().MakePixelPerfect();
		Destroy(pop_egg, 0.8f);
	}
	
	public void CreateGold()
	{
		GameObject pop_gold = (GameObject)Instantiate(Prefab_Sprite_Gold);
		
		pop_gold.transform.parent = Panel_Pop;
		pop_gold.transform.localScale = Vector3.one;
		pop_gold.transform.localPosition = Texture_Net.transform.localPosition + new Vector3(0, 80, 0);
		TweenPosition.Begin(pop_gold, 1, new Vector3(Texture_Net.transform.localPosition.x, 320, 0));
		pop_gold.SetActive(true);
		
		Destroy(pop_gold, 0.8f);
	}
}
