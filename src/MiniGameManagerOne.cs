/*
 * Runs a timed left/right sorting minigame: StartGame picks which sprite belongs to each side and
 * fills a queue of up to 15 monsters, and each frame Update counts down 60 seconds and reads
 * input. A background tap on the side whose list holds the front monster's sprite dequeues it,
 * advances the rest, refills and pays one coin; a wrong tap costs a second. Eggs mixed into the
 * queue are taken by CollectEgg and saved to GameDataCenter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MiniGameManagerOne : MonoBehaviour 
{
	//Game State 0:暂停;1:进行中;2:已经结束
	int mGameState = 0;
	
	public UISprite[] Scene_Sprite;
	
	public Transform Panel_Monsters;
	
	int mEggCount = 0;
	
	public UILabel Label_Money;
	public UILabel Label_Egg_Count;
	public UILabel Label_End_Money;
	public UILabel Label_End_Egg_Count;
	
	int mCollectCount = 0;
	
	int mCollectEggCount = 0;
	
	/// <summary>
	/// The front of the queue is the only monster the player can act on; CheckTouch, CollectEgg and
	/// OnNext all Peek it.
	/// </summary>
	public Queue<MiniMonsterOne> mMonsterList = new Queue<MiniMonsterOne>();
	
	int mMaxMonster = 15;
	
	public int mAddMoney = 0;
	
	/// <summary>
	/// Monster IDs fetched once in Start; CollectEgg picks a random one as an egg's mother.
	/// </summary>
	int[] mCollectMonsterList = null;
	
	public System.DateTime mStartTime;
	
	/// <summary>
	/// Sprite types that count as correct for each side; StartGame adds rnd_sprite[0] to mLeft and
	/// rnd_sprite[1] to mRight.
	/// </summary>
	List<int> mLeft = new List<int>();
	List<int> mRight = new List<int>();
	
	/// <summary>
	/// The shuffle keeps values 1, 3, 6 in slots 0, 2, 5 and 2, 4, 5 in slots 1, 3, 4, so the left
	/// sprite is always 1, 3 or 6 and the right 2, 4 or 5.
	/// </summary>
	int[] rnd_sprite = new int[]{1,2,3,4,5,6};
	
	public GameObject Texture_Left;
	public GameObject Texture_Right;
	
	public GameObject Panel_Start;
	
	float mTickTime = 60.0f;
	
	public UISlider Slider_Time;
	
	public GameObject Panel_Lose;
	
	public Camera mCamera;
	
	public Transform Panel_Pop;
	
	public GameObject Prefab_Sprite_Gold;
	public GameObject Prefab_Sprite_Egg;
	
	/// <summary>
	/// Seconds during which CheckTouch ignores all input, set to 0.1 after a two-finger egg
	/// collect.
	/// </summary>
	float mTouchDelay = 0;
	
	public Transform Sprite_Cup;
	
	/// <summary>
	/// Lets CreateMonster force one egg 1 into the queue while help mode is on.
	/// </summary>
	bool mGuideEgg = true;
	
	/// <summary>
	/// False while CreateMonsters is still filling the queue, so taps and CollectEgg wait for a
	/// full row.
	/// </summary>
	bool mCanTouch = false;
	
	public List<GameObject> Object_Pool = new List<GameObject>();
	
	Vector3 mOutSide = new Vector3 (9999, 9999, 1);
	
	bool isShowHelp = false;
	
	public GameObject Panel_Pause;
	
	public GameObject Sprite_Left;
	public GameObject Sprite_Right;
	
	public GameObject Panel_Help;
	
	void Start () 
	{
		UpdateUI ();
		
		mCollectMonsterList = GameDataCenter.Instance.GetCollectMonsterList ();

		OOAudioPlayer.Instance.PlayMusic ("Music_Game_1");

		
		mStartTime = System.DateTime.Now;
	}
	
	void OnStartGame ()
	{
		Invoke ("StartGame", 0.5f);
		
		HideHelpPanel ();
	}
	
	void HideHelpPanel ()
	{
		iTween.MoveTo (Texture_Left, iTween.Hash ("position", new Vector3 (-1000, 0, 0), 
												  "time", 0.5f,
												  "easetype", iTween.EaseType.linear,
												  "delay", 0.5f,
												  "islocal", true));
		
		iTween.MoveTo (Texture_Right, iTween.Hash ("position", new Vector3 (1000, 0, 0),
												  "time", 0.5f,
												  "easetype", iTween.EaseType.linear,
												  "delay", 0.5f,
												  "islocal", true));
		
		Vector3[] path = new Vector3[]{Vector3.zero, new Vector3 (0, -15.0f, 0), new Vector3 (0, 1500, 0)};
		
		iTween.MoveTo (Panel_Start, iTween.Hash (
												"path", path, "movetopath", false,
												"time", 0.9f,
												"islocal", true,
												"easetype", iTween.EaseType.linear));
	}
	
	void OnPauseGame ()
	{
		
	}
	
	int GetRandomEgg ()
	{
		float[] rnd_list = new float[]{100, 80, 70, 60, 50, 40, 30, 20};
		
		int egg_id = -1;
		
		// Eggs appear only after 20 collects, at most one per 40 further collects (collect 21
		// allows the first, the second needs 60), and then only on 30% of spawns.
		if (mCollectCount > 20 && (mCollectCount - 20) / 40.0f >= mEggCount && Random.value < 0.3f)
		{
			// Weights of the first mEggCount+1 entries, capped at 8, pick the egg ID; with two
			// eggs so far the weights total 250, and a roll of 150 passes 100 but not 180, giving
			// egg 2.
			int rnd_size = Mathf.Min (8, mEggCount + 1);
			float total = 0;
			for (int i = 0; i < rnd_size; ++i)
			{
				total += rnd_list [i];
			}
			
			float rnd_num = Random.Range (0, total);
			float current_total = 0;
			
			for (int i = 0; i < rnd_size; ++i)
			{
				current_total += rnd_list [i];
				if (rnd_num <= current_total)
				{
					egg_id = i + 1;
					break;
				}
			}
		}
		
		return egg_id;
	}
	
	public void AddMoney (int addMoney)
	{
		mAddMoney += addMoney;

	}
	
	void StartGame ()
	{
		mGameState = 1;
		mCollectCount = 0;
		mEggCount = 0;
		
		mTickTime = 60;
		
		mCollectEggCount = 0;
		
		mAddMoney = 0;
		
		int rnd_count = rnd_sprite.Length;
		
		//随机排序
		int index1 = 0;
		int index2 = 0;
		int tmp = 0;
		
		int[] list_1 = new int[]{0,2,5};
		int[] list_2 = new int[]{1,3,4};
		
		// Swaps stay within the two slot groups, so left and right never get the same sprite.
		for (int i = 0; i < 25; i++)
		{
			index1 = Random.Range (0, list_1.Length);
			index2 = Random.Range (0, list_1.Length);
			
			tmp = rnd_sprite [list_1[index1]];
			rnd_sprite [list_1[index1]] = rnd_sprite [list_1[index2]];
			rnd_sprite [list_1[index2]] = tmp;
			
			index1 = Random.Range (0, list_2.Length);
			index2 = Random.Range (0, list_2.Length);
			
			tmp = rnd_sprite [list_2[index1]];
			rnd_sprite [list_2[index1]] = rnd_sprite [list_2[index2]];
			rnd_sprite [list_2[index2]] = tmp;
		}
		
		SetSceneSprite ();
		
		mLeft.Add (rnd_sprite [0]);
		mRight.Add (rnd_sprite [1]);
		
		StartCreateMonsters ();
		
		UpdateUI ();
	}
	
	void SetSceneSprite ()
	{
		Vector3[] _pos = new Vector3[]{new Vector3 (-240, 500, 0), new Vector3 (240, 500, 0), new Vector3 (240, 330, 0), new Vector3 (240, 580, 0)};
		
		for (int i = 0; i < 2; ++i)
		{
			iTween.MoveTo (Scene_Sprite[i].gameObject, iTween.Hash ("position", _pos[i], "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.linear));
			
			Scene_Sprite [i].spriteName = "Little game_sprite_" + rnd_sprite[i].ToString ();
			Scene_Sprite [i].MakePixelPerfect ();
		}
	}
	
	void ResetSceneSprite ()
	{
		Vector3[] _pos = new Vector3[]{new Vector3 (-550, 500, 0), new Vector3 (-550, 500, 0), new Vector3 (550, 330, 0), new Vector3 (550, 580, 0)};
		
		for (int i = 0; i < 2; ++i)
		{
			Scene_Sprite[i].transform.localPosition = _pos[i];
		}
	}
	
	void ClearAllSprite ()
	{
		MiniMonsterOne[] all_monsters = mMonsterList.ToArray ();
		
		foreach (MiniMonsterOne monster in all_monsters)
		{
			Object_Pool.Remove (monster.gameObject);
			// Queued monsters leave Object_Pool as well as being destroyed, so GetObjectFromPool
			// never returns a destroyed object.
			Destroy (monster.gameObject);
		}
		
		mMonsterList.Clear ();
	}
	
	void Update () 
	{
		UpdateTime ();
		
		CheckTouch ();
	}
	
	void UpdateTime ()
	{
		if (mGameState == 1)
		{
			mTickTime -= Time.deltaTime;
			
			Slider_Time.value = Mathf.Max ((mTickTime / 60.0f), 0.08f);
			
			if (mTickTime <= 0)
			{
				mTickTime = 0;
				
				mGameState = 2;
				
				ShowLose ();
			}
		}
	}
	
	public void ShowLose ()
	{
		Panel_Lose.SetActive (true);
		
		Vector3[] path = new Vector3[]{new Vector3 (0, 1200, -500), new Vector3 (0, -15.0f, -500), new Vector3 (0, 0, -500)};
		
		iTween.MoveTo (Panel_Lose, iTween.Hash (
												"path", path, "movetopath", false,
												"time", 0.9f,
												"islocal", true,
												"easetype", iTween.EaseType.linear));
		
		UpdateUI ();

		OOAudioPlayer.Instance.PlaySound ("Music_Game_End");
		OOAudioPlayer.Instance.StopMusic ();
	}
	
	void CreateEgg (int eggIndex)
	{
		GameObject go = (GameObject)Object.Instantiate (Prefab_Sprite_Egg);
		go.transform.parent = Panel_Pop;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = new Vector3 (0, 240, 0);
		// The popup rises from y 240 toward 320 but is destroyed at 0.8 seconds, before the
		// one-second tween ends.
		TweenPosition.Begin (go, 1.0f, new Vector3 (0, 320, 0));
		
		go.SetActive (true);
		
		go.GetComponent <UISprite> ().atlas = GlobalModule.mSpriteAtlas;
		go.GetComponent <UISprite> ().spriteName = "Egg_" + eggIndex.ToString ();
		go.GetComponent <UISprite> ().MakePixelPerfect ();
		
		Destroy (go, 0.8f);
	}

	void CreateGold ()
	{
		GameObject go = (GameObject)Object.Instantiate (Prefab_Sprite_Gold);
		go.transform.parent = Panel_Pop;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = new Vector3 (0, 240, 0);
		TweenPosition.Begin (go, 1.0f, new Vector3 (0, 320, 0));
		
		go.SetActive (true);
		
		Destroy (go, 0.8f);
	}
	
	void CheckTouch ()
	{
		// While the delay runs the frame returns early; the frame it reaches zero goes on to read
		// input.
		if (mTouchDelay > 0) 
		{
			mTouchDelay -= Time.deltaTime;
			if (mTouchDelay <= 0) 
			{
				mTouchDelay = 0;
				
			} 
			else {
				return;
			}
		}
		
		if (mGameState != 1 || mCanTouch == false)
		{
			return;
		}
		
		// Two touches on opposite halves of AutoScale.mAutoWidth collect the front monster only if
		// it is an egg, type above 100.
		if (Input.touchCount >= 2)
		{
			int touch1_dir = Input.touches [0].position.x - AutoScale.mAutoWidth / 2 > 0 ? 1 : 0;
			int touch2_dir = Input.touches [1].position.x - AutoScale.mAutoWidth / 2 > 0 ? 1 : 0;
			
			if (touch1_dir != touch2_dir)
			{
				MiniMonsterOne monster = mMonsterList.Peek ();
				if (monster.mSpriteType > 100)
				{
					CollectEgg (monster.gameObject);
					mTouchDelay = 0.1f;
					return;
				}
			}
		}
		
		if (Input.GetMouseButtonDown (0))
		{
			GameObject clickObj = AutoScale.GetTouchObject (mCamera);
			if (clickObj.name == "Texture_Background")
			{
				MiniMonsterOne current_monster = mMonsterList.Peek ();
				
				int touch_dir = 0;
				bool hit_target = false;
				if (Input.mousePosition.x < Screen.width / 2)
				{
					touch_dir = 0;
					
					if (mLeft.Contains (current_monster.mSpriteType))
					{
						hit_target = true;
					}
					
					TouchLeft ();
				}
				else
				{
					touch_dir = 1;
					
					if (mRight.Contains (current_monster.mSpriteType))
					{
						hit_target = true;
					}
					
					TouchRight ();
				}
				
				// Eggs have types above 100 and never match the side lists, so a background tap on
				// an egg always takes the wrong branch.
				if (hit_target == true)
				{
					// Dequeue, advance the others and start a refill, so the queue stays ordered
					// and CreateMonsters blocks input until it is full again.
					MiniMonsterOne monster = mMonsterList.Dequeue ();
					
					foreach (MiniMonsterOne _monster in mMonsterList)
					{
						_monster.SendMessage ("MoveNext");
					}
						
					StartCoroutine (CreateMonsters ());
					
					if (Input.mousePosition.x < Screen.width / 2)
					{
						monster.SendMessage ("MoveLeft");
					}
					else
					{
						monster.SendMessage ("MoveRight");
					}
					
					mCollectCount++;
					
					// Coins go both to the saved total and to mAddMoney, which the end panel shows
					// for this session.
					GameDataCenter.Instance.AddMoney (1);
					
					AddMoney (1);
					
					CreateGold ();
					
					UpdateUI ();

					OOAudioPlayer.Instance.PlaySound ("Sound_Collect");
				}
				else 
				{
					OOAudioPlayer.Instance.PlaySound ("Sound_Click_Wrong");

					// A wrong tap costs one second of the 60 and flashes the monster red back to
					// white.
					mTickTime -= 1;
					current_monster.GetComponent<UISprite> ().color = Color.red;
					TweenColor.Begin (current_monster.gameObject, 0.3f, Color.white);
				}
			}
		}
	}
	
	public Vector3 GetCupPosition ()
	{
		// Cup position in Panel_Monsters space, the space the egg's localPosition tween uses.
		return Panel_Monsters.InverseTransformPoint (Sprite_Cup.position);
	}
	
	public void CollectEgg (GameObject egg)
	{
		// Egg taps are ignored while the queue refills and unless the egg is at the front.
		if (mCanTouch == false)
		{
			return;
		} 
		
		//get a egg direct
		if (egg != mMonsterList.Peek ().gameObject)
		{
			return;
		}
		
		MiniMonsterOne monster = mMonsterList.Dequeue ();
				
		foreach (MiniMonsterOne _monster in mMonsterList)
		{
			_monster.SendMessage ("MoveNext");
		}
		
		StartCoroutine (CreateMonsters ());		
		
		RemoveObjectFromPool (monster.gameObject);
		
		TweenPosition.Begin (egg, 0.6f, GetCupPosition ());

		
		// Mother defaults to 31 when the collected-monster list is empty.
		int motherID = 31;
		if (mCollectMonsterList.Length > 0)
		{
			int index = Random.Range(0, mCollectMonsterList.Length);
			
			motherID = mCollectMonsterList[index];
		}
		
		
		// Egg monsters store 100 plus the egg ID, so type 103 saves egg 3.
		int eggIndex = egg.GetComponent<MiniMonsterOne> ().mSpriteType - 100;
		
		OEgg new_egg = new OEgg ();
		new_egg.mEggID = eggIndex;
		new_egg.mMotherID = motherID;
		
		new_egg.mPropertyString = "_Game_";
		
		GameDataCenter.Instance.AddEgg (new_egg);
		
		CreateEgg (eggIndex);
		
		mCollectEggCount++;
		
		UpdateUI ();
		
		TouchLeft ();
		TouchRight ();
		
		OOAudioPlayer.Instance.PlaySound ("Sound_Collect");
	}
	
	void StartCreateMonsters ()
	{
		StartCoroutine (CreateMonsters ());
	}
	
	IEnumerator CreateMonsters ()
	{
		// Both are fixed at the start, so with 14 left one monster is added with target index 15;
		// a fresh start adds 15 with indices 1 to 15.
		int need = mMaxMonster - mMonsterList.Count;
		int count = mMonsterList.Count;
		
		mCanTouch = false;
		
		for (int i = 0; i < need; ++i)
		{
			yield return new WaitForSeconds (0.07f);
			
			mMonsterList.Enqueue (CreateMonster (count + i + 1).GetComponent<MiniMonsterOne> ());
		}
		
		mCanTouch = true;
		
		Panel_Monsters.GetComponent<UIPanel> ().Refresh ();
		
		// The first full row in help mode freezes time and opens the help panel.
		CheckShowHelp ();
	}
	
	public void SetCanTouch ()
	{
		mCanTouch = true;
	}
	
	void CheckShowHelp ()
	{
		if (isShowHelp == false && GameDataCenter.Instance.IsGameHelp == true)
		{
			isShowHelp = true;
			
			Time.timeScale = 0;
			ShowHelp ();
		}
	}
	
	public GameObject CreateMonster (int targetIndex)
	{
		GameObject go = GetObjectFromPool ();
		
		go.transform.localScale = new Vector3 (0.5f, 0.5f, 1);
		go.transform.localPosition = new Vector3 (0, 800, 1);
		
		int rnd_egg = GetRandomEgg ();
		// In help mode the first monster made is forced to egg 1, whatever GetRandomEgg returned.
		if (mGuideEgg == true && GameDataCenter.Instance.IsGameHelp == true)
		{
			rnd_egg = 1;
			mGuideEgg = false;
		}
		
		if (rnd_egg == -1)
		{
			// Ordinary monsters get no collider and take side sprite 0 or 1 at random; only eggs
			// keep a collider.
			go.collider.enabled = false;
			int rnd_index = Random.Range (0, 2);
			go.GetComponent <MiniMonsterOne> ().InitMonster (targetIndex, rnd_sprite [rnd_index]);
		}
		else 
		{
			go.collider.enabled = true;
			
			mEggCount++;
			go.GetComponent <MiniMonsterOne> ().InitMonster (targetIndex, 100 + rnd_egg);
		}
		
		go.GetComponent <MiniMonsterOne> ().mManager = this;
		
		return go;
	}
	
	public void OnBtnPause ()
	{
		// Pause only sets state 0, which halts the clock and input; Time.timeScale is left as it
		// is.
		mGameState = 0;
		
		Panel_Pause.SetActive (true);
	}
	
	public void HidePause ()
	{
		Panel_Pause.SetActive (false);
	}
	
	public void OnContinue ()
	{
		HidePause ();
		
		mGameState = 1;
	}
	
	public void ResetLevel ()
	{
		ClearAllSprite ();
		
		ResetSceneSprite ();
	}
	
	public void OnRestart ()
	{
		ResetLevel ();
		
		StartGame ();
		
		HidePause ();
	}
	
	public void OnBack ()
	{
		OOAudioPlayer.Instance.StopMusic ();
		// Seconds between mStartTime and now are written into every scene egg tagged "_Game_"
		// before loading GameMain.
		int second = (int)(mStartTime - System.DateTime.Now).TotalSeconds;
		foreach (OEgg egg in GameDataCenter.Instance.mSceneEggList)
		{
			if (egg.mPropertyString.Contains ("_Game_"))
			{
				egg.mNutrition = second;
			}
		}
		
		GlobalModule.Instance.LoadSceneN ("GameMain");
	}
	
	public void MoveNext ()
	{
	}
	
	public void UpdateUI ()
	{
		// Top labels show the saved coin total; end labels show this session's coins and eggs.
		Label_Money.text = GameDataCenter.Instance.mMoney.ToString ();
		Label_Egg_Count.text = mCollectEggCount.ToString ();
		
		Label_End_Money.text = "X " + mAddMoney.ToString ();
		Label_End_Egg_Count.text = "X " + mCollectEggCount.ToString ();
	}
	
	public void TouchLeft ()
	{
		Sprite_Left.transform.localScale = new Vector3 (-0.8f, 0.8f, 1);
		TweenScale.Begin (Sprite_Left, 0.1f, new Vector3 (-1, 1, 1));
	}
	
	public void TouchRight ()
	{
		Sprite_Right.transform.localScale = new Vector3 (0.8f, 0.8f, 1);
		TweenScale.Begin (Sprite_Right, 0.1f, new Vector3 (1, 1, 1));
	}
	
	/**************************Object Pool***************************/
	
	public GameObject GetObjectFromPool ()
	{
		GameObject result = null;
		
		// Reuses the first inactive pooled object; only when none is free is a new one loaded and
		// added to the pool.
		foreach (GameObject obj in Object_Pool)
		{
			if (obj.activeSelf == false)
			{
				result = obj;
				break;
			}
		}
		
		if (!result)
		{
			result = ResourceManager.CreateObject ("MiniGame_1/Sprite_Mini_1");
			result.transform.parent = Panel_Monsters;
			result.transform.localPosition = new Vector3 (9999, 9999, 0);
			result.transform.localScale = new Vector3 (1, 1, 1);
			
			Object_Pool.Add (result);
		}
		else 
		{
			result.SetActive (true);
		}
		
		return result;
	}
	
	public void RemoveObjectFromPool (GameObject removeObj)
	{
		// Parks the object at mOutSide and deactivates it so GetObjectFromPool can reuse it.
		removeObj.transform.localPosition = mOutSide;
		
		removeObj.SetActive (false);
	}
	
	/*********************************************************************/
	
	public void OnNext ()
	{
		MiniMonsterOne monster = mMonsterList.Peek ();
				
		// The help panel's next step collects the front monster only if it is an egg, then
		// restores time.
		if (monster.mSpriteType > 100)
		{
			CollectEgg (monster.gameObject);
		}
		
		HideHelp ();
	}
	
	public void ShowHelp ()
	{
		Time.timeScale = 0;
		
		Panel_Help.SetActive (true);
	}
	
	public void HideHelp ()
	{
		// Undoes the timeScale of 0 set by ShowHelp and CheckShowHelp.
		Time.timeScale = 1;
		
		Panel_Help.SetActive (false);
	}
}
