/*
 * Runs the main play scene. It mirrors the eggs and monsters held by GameDataCenter as prefab
 * instances under Panel_Monsters, advances their simulation once per second, and keeps the labels,
 * the water timer and the money counter in step with that data. On the first frame, Update calls
 * Init, which starts the repeating UpdateSecond tick. When that tick finds more than five seconds
 * elapsed, it rebuilds the scene and leaves a backlog that Update replays at up to ten simulated
 * seconds per frame. Network replies arrive in OOWWWRet and are matched to the ids returned when
 * each request was posted, while confirmation dialogs route their answers through
 * MessageBox.mClickedEvent handlers that unsubscribe themselves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EasyMotion2D;
using System;

public class GameMainManager : MonoBehaviour {

	public UILabel Label_Tick;
	public UILabel Label_Level;
	public UILabel Label_Experience;
	public UILabel Label_Money;

	public Transform Panel_Monsters;
	public Transform Panel_Pop;
	
	public Camera Camera_Main;

	public List<MonsterEggLogic> mEggList = new List<MonsterEggLogic>();
	public List<MonsterLogic> mMonsterList = new List<MonsterLogic>();
	
	/// <summary>
	/// Backlog of simulated seconds still to replay. UpdateSecond fills it and Update drains it.
	/// </summary>
	public int mPassSecond = 0;
	/// <summary>
	/// Toggled between 1 and 2 by OnBtnCollectHand. In mode 2, UseWater and ShowGoldPanel return
	/// without doing anything.
	/// </summary>
	public int mGameMode = 1;
	public UISlider Bar_Water;
	
	public GameObject IBtn_Share;
	public GameObject IBtn_Mail;
	
	bool mIsInit = false;
	public GameObject Sprite_NeedWater_Tips;
	public UILabel Label_Sprites;
	public UISlider Bar_Experience;

	static GameMainManager mInstance = null;
	
	/// <summary>
	/// mMoneyStart and mMoneyEnd are the range the money label counts across. UpdateUI sets them
	/// and UpdateCountMoney interpolates between them.
	/// </summary>
	int mMoneyStart = 0;
	int mMoneyEnd = 0;
	
	/// <summary>
	/// Looks up the GameObject named "GameMain" on first access and caches its GameMainManager
	/// component. Later calls return the cached component.
	/// </summary>
	public static GameMainManager Instance{
		get
		{
			if(mInstance == null)
			{
				GameObject obj = GameObject.Find("GameMain");
				if (obj == null) {
					
				}
				mInstance = obj.GetComponent<GameMainManager>();
			}
			return mInstance;
		}
	
	}
	public UIInput Input_Create;

	public GUIPanelMiniGame Panel_MiniGame;

	public UILabel Label_Theme;
	
	public GameObject Panel_Foods;
	public GameObject Panel_Water;
	public GUIPanelShop Panel_Shop;
	public GUIPanelShowRoom Panel_ShowRoom;
	public GUIPanelMail Panel_Mail;
	public GUIPanelSelectEgg Panel_SelectEgg;
	public UISprite Hand_Collect_Sprite;
	public UISprite Hand_Btn_Sprite;

	public GUIPanelSharePop Panel_SharePop;
	public GameObject mBottleCollider;
	public UITexture Texture_BG;
	public UITexture Texture_Bottle;
	public GUIPanelMonsterInfo Panel_Monster_Info;
	
	public GameObject Sprite_Talk;
	public GameObject Talking_Object;
	public UILabel Label_Sprite_Talk;
	/// <summary>
	/// Seconds until the next talk bubble. The first bubble comes after 10 s, and later ones are
	/// rescheduled by UpdateTalk.
	/// </summary>
	float mTalkDelay = 10.0f;
	/// <summary>
	/// Adds a starter egg with ID 1 only when GameDataCenter reports IsEmpty and GetLessWaterTime
	/// is above zero. Otherwise it shows the matching tip dialog and adds nothing.
	/// </summary>
	public void AddNormalRandom()
	{
		if (GameDataCenter.Instance.IsEmpty()) {
			if(GameDataCenter.Instance.GetLessWaterTime() > 0)
			{
				OEgg egg = new OEgg();
				
				egg.mEggID = 1;
				egg.mPropertyString = "_Bag_";
				// The egg is registered with the data center first and then given a view at the
				// origin, which keeps the data list and mEggList matched one to one.
				GameDataCenter.Instance.AddEgg(egg);
				mEggList.Add(CreateEgg(egg, 0,0));
			}else
			{
				GlobalModule.Instance.ShowMessageBox(OStringTable.GetString("Tips_Title_Tips"),OStringTable.GetString("Tips_NeedWater"),OStringTable.GetString("Tips_OK"));
			}
		}else
		{
			GlobalModule.Instance.ShowMessageBox(OStringTable.GetString("Tips_Title_Tips"),OStringTable.GetString("Tips_HasEgg"),OStringTable.GetString("Tips_OK"));
		}
	}
	/// <summary>
	/// Request ids returned by OOWWW, -1 until posted. OOWWWRet compares each reply's post_index
	/// against them to route it.
	/// </summary>
	int mID_GetFriend = -1;
	int mID_GetMailList = -1;
	/// <summary>
	/// mSaveDelay is the remaining save cooldown. mCanSave records that a save was requested during
	/// the cooldown.
	/// </summary>
	float mSaveDelay = 0.0f;
	bool mCanSave = true;
	public Transform Sprite_Coin;
	/// <summary>
	/// Counts the cooldown down in frame time. When it expires, one deferred save runs if SaveData
	/// was called while it was running.
	/// </summary>
	void SaveUpdate()
	{
		if (mSaveDelay > 0) {
			mSaveDelay -= Time.deltaTime;
			if(mSaveDelay <= 0)
			{
				if(mCanSave)
				{
					mCanSave = false;
					GameDataCenter.Instance.SaveData();
				}
			}
		}
	}
	/// <summary>
	/// Saves at once when no cooldown is running and then starts a 5 s cooldown. Calls made during
	/// the cooldown only set mCanSave, so calls at 0 s, 1 s and 3 s produce a save at 0 s and one
	/// more at about 5 s.
	/// </summary>
	public void SaveData()
	{
		if(mSaveDelay <= 0)
		{
			mCanSave = false;
			mSaveDelay = 5.0f;
			GameDataCenter.Instance.SaveData();
		}else
		{
			mCanSave = true;
		}
	}
	/// <summary>
	/// Converts the coin icon's world position into Panel_Pop local space, because the fly and pop
	/// tweens here move in local coordinates.
	/// </summary>
	Vector3 GetGoldPosition()
	{
		return Panel_Pop.transform.InverseTransformPoint (Sprite_Coin.position);		
	}
	/// <summary>
	/// The coin flies a three-point local path from coinPosition, through a small random dip, to
	/// the money icon in 1 s. StartAddMoney credits the money after the same 1 s, so the total
	/// changes as the coin lands.
	/// </summary>
	public void CreatePopCoin(int coinValue,Vector3 coinPosition)
	{
		GameObject obj = ResourceManager.CreateObject("GUI/Main_Fly_Coin");
		obj.transform.parent = this.Panel_Pop;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = coinPosition;
		Vector3[] vcs = new Vector3[3];
		vcs[0] = coinPosition;
		// The integer overload of Random.Range excludes the upper bound, so the sideways offset is
		// -5 to 4.
		vcs[1] = coinPosition + new Vector3(UnityEngine.Random.Range(-5,5),-5,0);
		vcs[2] = GetGoldPosition();
		
		iTween.MoveTo(obj, iTween.Hash("path",vcs,"movetopath",false,"islocal", true,"time",1,"easetype",iTween.EaseType.linear));
		StartCoroutine(StartAddMoney(coinValue));
		Destroy(obj,1f);
		OOAudioPlayer.Instance.PlaySound("Sound_Money_Drop");
	}
	/// <summary>
	/// After the 1 s flight, credits the money and refreshes the UI, which restarts the money count
	/// animation. It then floats a "+amount" label 20 units up from a random spot near the icon,
	/// pulses the money label from scale 1.2 back to 1, and requests a throttled save.
	/// </summary>
	IEnumerator StartAddMoney(int money)
	{
		yield return new WaitForSeconds(1f);
		GameDataCenter.Instance.AddMoney(money);	
		UpdateUI();
		GameObject obj = ResourceManager.CreateObject("MiniGame_3/Label_Pop_Coin");
		obj.transform.parent = this.Panel_Pop;
		obj.transform.localScale = Vector3.one;
		Vector3 offset_pos = new Vector3(UnityEngine.Random.Range(-10,10),0,0);
		obj.transform.localPosition = GetGoldPosition() + offset_pos;
		TweenPosition.Begin(obj, 1f, offset_pos + GetGoldPosition() + new Vector3(0,20,0));
		
		obj.GetComponent<UILabel>().text = "+" + money.ToString();
		this.Label_Money.transform.localScale = new Vector3(1.2f,1.2f,1f);
		TweenScale.Begin(this.Label_Money.gameObject, 0.3f, Vector3.one);
		Destroy(obj,1f);
		SaveData();
	}
	
	public void AddSceneEgg(OEgg egg)
	{
		GameDataCenter.Instance.AddEgg(egg);
		mEggList.Add(CreateEgg(egg, 0,0));
	}
	/// <summary>
	/// While false, UpdateSecond returns at once, which halts the timed simulation and its UI
	/// refresh.
	/// </summary>
	public bool mCanUpdateSecond = true;
	/// <summary>
	/// A held mouse button raycasts every frame, so touched monsters and eggs get "OnTouching"
	/// repeatedly while the press lasts.
	/// </summary>
	void CheckTouching()
	{
		if(Input.GetMouseButton(0))
		{
			RaycastHit hit;  
   			Ray ray = Camera_Main.ScreenPointToRay (Input.mousePosition);  
			if(Physics.Raycast(ray,out hit,10000f)) 
		    {  
		    	// Only hits on objects carrying MonsterLogic or MonsterEggLogic receive the
		    	// message. Hits on any other collider within the 10000-unit ray are ignored.
		    	if(hit.collider.GetComponent<MonsterLogic>() || hit.collider.GetComponent<MonsterEggLogic>())
				{
					hit.collider.SendMessage("OnTouching");
				}
		    } 
		}
	}
	public GUIPanelHelpPop Panel_Help_Pop;
	// Use this for initialization
	void Start () {
		if(GameDataCenter.Instance.IsGameHelp)
		{
			
		}
		// The friend and mail request ids are kept so OOWWWRet can recognise their replies. The
		// level post's id is not kept.
		OOWWW.Instance.RequestPostLevel();
		mID_GetFriend = OOWWW.Instance.RequestGetFriend();
		mID_GetMailList = OOWWW.Instance.RequestMailList();
		UpdateUI();
		// The egg images are copied into writable storage only on Android.
		if( Application.platform == RuntimePlatform.Android )
		{
			OnInitEggFile();
		}
		// On the "MM" channel, the mail and share buttons are hidden.
		if (PlatformManager.Channel == "MM") {
			IBtn_Mail.SetActive (false);
			IBtn_Share.SetActive (false);
		}
	}
	
	/// <summary>
	/// Creates the EggFile folder under CanWritePath first, because the copy coroutine writes into
	/// it without checking.
	/// </summary>
	public void OnInitEggFile()
	{
		if (!System.IO.Directory.Exists(GameDataCenter.Instance.CanWritePath + "/EggFile/")) {
			System.IO.Directory.CreateDirectory(GameDataCenter.Instance.CanWritePath + "/EggFile/");
		}
		Debug.Log(GameDataCenter.Instance.CanWritePath + "/EggFile/");
		StartCoroutine(StartCopyEggFile());
	}
	/// <summary>
	/// Handles Egg_1.png through Egg_8.png. A file already present is skipped after waiting one
	/// frame and is never overwritten. A missing file is read from streaming assets through WWW,
	/// because on Android those assets are not plain files. The bytes are written on success; on
	/// failure the error is logged and the loop moves on to the next file.
	/// </summary>
	IEnumerator StartCopyEggFile()
	{
		for (int i = 1; i <= 8; i++) {
			if(System.IO.File.Exists(GameDataCenter.Instance.CanWritePath + "/EggFile/" + "Egg_" + i.ToString() + ".png"))
			{
				yield return 0;
			}else
			{
				WWW www = new WWW(Application.streamingAssetsPath + "/Egg_" + i.ToString() + ".png");
				yield return www;
				if(www.error == null)
				{
					System.IO.File.WriteAllBytes(GameDataCenter.Instance.CanWritePath + "/EggFile/" + "Egg_" + i.ToString() + ".png",www.bytes);
				}else
				{
					Debug.Log(www.error);
				}
				
			}
			
		}
		yield return 0;
	}
	/// <summary>
	/// Each reply carries post_index (the request id), post_state (0 is treated as success) and
	/// ret_string (JSON). The reply is routed to the friend list, mail list or device check handler
	/// by its id.
	/// </summary>
	void OOWWWRet(Hashtable retTable)
	{
		if((int)retTable["post_index"] == mID_GetFriend)
		{			
			if((int)retTable["post_state"] == 0)
			{
				// The list is cleared before decoding, so a successful reply without a friend_list
				// leaves no friends.
				GameDataCenter.Instance.mNet_FriendList.Clear();
				Hashtable retHash = (Hashtable)MiniJSON.jsonDecode((string)retTable["ret_string"]);
				ArrayList retList = (ArrayList)retHash["friend_list"];
				if(retList != null)
				{
					for(int i = 0; i < retList.Count; i++)
					{
						Hashtable fHash = (Hashtable)retList[i];
						GameDataCenter.Instance.mNet_FriendList.Add(fHash);
						// A head image download is started for each friend as it is added.
						OOWWW.Instance.DownLoadHead((string)fHash["player_openid"]);
					}
				}
			}
		}else if((int)retTable["post_index"] == mID_GetMailList)
		{
			if((int)retTable["post_state"] == 0)
			{
				Hashtable retHash = (Hashtable)MiniJSON.jsonDecode((string)retTable["ret_string"]);
	    		if(retHash["res_code"].ToString() == "1")
	    		{
	    			ArrayList retList = (ArrayList)retHash["item_list"];
					// The stored mail list is replaced only when res_code is "1". Any other code
					// keeps the previous mails.
					GameDataCenter.Instance.mNet_MailList.Clear();
					if(retList != null)
					{
						for(int i = 0; i < retList.Count; i++)
						{
							GameDataCenter.Instance.mNet_MailList.Add((Hashtable)retList[i]);
						}
						if(retList.Count > 0)
						{
							OOAudioPlayer.Instance.PlaySound("Sound_Click_RefreshMail");
						}
					}
	    		}
			}
		}
		else if(mID_CheckDevice2 == (int)retTable["post_index"] && (int)retTable["post_state"] == 0)
		{
			Hashtable retHash = (Hashtable)MiniJSON.jsonDecode((string)retTable["ret_string"]);
	    	if(retHash["res_code"].ToString() == "1")
	    	{
				OOWWW.Instance.mPlayerOpenID = (string)retHash["player_openid"];
				if(OOWWW.Instance.mPlayerOpenID != string.Empty)
				{
					OOWWW.Instance.PostLogin();
				}
			}
			
			
		}
		// This runs for every successful reply, including the ones handled above. A reply with
		// command "101" and res_code "1" posts fresh friend and mail requests, and their new ids
		// replace the stored ones.
		if((int)retTable["post_state"] == 0)
		{
			Hashtable retHash = (Hashtable)MiniJSON.jsonDecode((string)retTable["ret_string"]);
    		if(retHash["res_code"].ToString() == "1" && retHash["command"].ToString() == "101")
    		{
				mID_GetFriend = OOWWW.Instance.RequestGetFriend();
				mID_GetMailList = OOWWW.Instance.RequestMailList();
    		}
		}
	}
	/// <summary>
	/// Progress of the money count animation, from 0 to 1. UpdateUI resets it to 0, and
	/// UpdateCountMoney advances it by 2 per second, so a count takes 0.5 s.
	/// </summary>
	float mStartCountMoney = 1f;
	/// <summary>
	/// Runs UpdateSecond immediately and then every second. It applies the stored theme, which
	/// rebuilds the scene through SetThemeBG and RefreshScene.
	/// </summary>
	void Init()
	{	
		InvokeRepeating("UpdateSecond",0f,1f);
		SetThemeBG(GameDataCenter.Instance.mTheme);
		UpdateUI();
	}
	/// <summary>
	/// Creates one view per egg and monster in GameDataCenter's scene lists, all at the origin. It
	/// does not clear existing views; RefreshScene does that first.
	/// </summary>
	void CreateScene()
	{
		foreach(OEgg egg in GameDataCenter.Instance.mSceneEggList)
		{
			mEggList.Add(CreateEgg(egg, 0,0));
		}
		
		foreach(OMonster monster in GameDataCenter.Instance.mSceneMonsterList)
		{
			mMonsterList.Add(CreateMonster(monster, 0,0));
		}
	}
	/// <summary>
	/// Instantiates the MonsterSprite prefab under Panel_Monsters at (x, y) and links the data
	/// object and this manager into its MonsterLogic. Callers add the returned logic to
	/// mMonsterList themselves.
	/// </summary>
	public MonsterLogic CreateMonster(OMonster monster,float x,float y)
	{
		GameObject temp = (GameObject)Resources.Load("Prefabs/MonsterSprite");
		GameObject sprite = (GameObject)GameObject.Instantiate(temp);
		sprite.transform.parent = this.Panel_Monsters;
		sprite.transform.localScale = Vector3.one;
		sprite.transform.localPosition = new Vector3(x,y,0);
		sprite.GetComponent<MonsterLogic>().mMonster = monster;
		sprite.GetComponent<MonsterLogic>().mMainLogic = this;
		return sprite.GetComponent<MonsterLogic>();
	}
	/// <summary>
	/// Works the same way as CreateMonster, using the MonsterEgg prefab and MonsterEggLogic.
	/// Callers add the result to mEggList.
	/// </summary>
	public MonsterEggLogic CreateEgg(OEgg egg,float x,float y)
	{
		GameObject temp = (GameObject)Resources.Load("Prefabs/MonsterEgg");
		GameObject sprite = (GameObject)GameObject.Instantiate(temp);
		sprite.transform.parent = this.Panel_Monsters;
		sprite.transform.localScale = Vector3.one;
		sprite.transform.localPosition = new Vector3(x,y,0);
		sprite.GetComponent<MonsterEggLogic>().mEgg = egg;
		sprite.GetComponent<MonsterEggLogic>().mMainLogic = this;
		return sprite.GetComponent<MonsterEggLogic>();
	}
	/// <summary>
	/// Shows a tinted text label in Panel_Pop that destroys itself after 2 s. CreatePopArtText does
	/// the same with txt used as a sprite name.
	/// </summary>
	public void CreatePop(Vector3 vc3,string txt,Color color)
	{
		GameObject temp = (GameObject)Resources.Load("Prefabs/Label_Tips");
		GameObject sprite = (GameObject)GameObject.Instantiate(temp);
		sprite.transform.parent =this.Panel_Pop;
		sprite.transform.localScale = Vector3.one;	
		sprite.transform.localPosition = vc3;
		sprite.GetComponent<UILabel>().text = txt;
		sprite.GetComponent<UILabel>().color = color;
		GameObject.Destroy(sprite,2f);
	}
	public void CreatePopArtText(Vector3 vc3,string txt)
	{
		GameObject temp = (GameObject)Resources.Load("Prefabs/Sprite_Pop_Text");
		GameObject sprite = (GameObject)GameObject.Instantiate(temp);
		sprite.transform.parent =this.Panel_Pop;
		sprite.transform.localScale = Vector3.one;	
		sprite.transform.localPosition = vc3;
		sprite.GetComponent<UISprite>().spriteName = txt;
		GameObject.Destroy(sprite,2f);
	}
	/// <summary>
	/// Removes the egg from the data, from mEggList and from the scene, then refreshes the UI.
	/// </summary>
	public void DeleteEgg(MonsterEggLogic egg)
	{
		GameDataCenter.Instance.RemoveEgg(egg.mEgg);
		this.mEggList.Remove(egg);
		GameObject.Destroy(egg.gameObject);
		UpdateUI();
	}
	/// <summary>
	/// Finds the first view whose mEgg is the same object. It returns right after Remove, so the
	/// foreach never continues over the modified list. If no view matches, only the data entry is
	/// removed. This overload does not refresh the UI.
	/// </summary>
	public void DeleteEgg(OEgg egg)
	{
		GameDataCenter.Instance.RemoveEgg(egg);
		foreach(MonsterEggLogic eggLogic in this.mEggList)
		{
			if(eggLogic.mEgg == egg)
			{
				this.mEggList.Remove(eggLogic);
				GameObject.Destroy(eggLogic.gameObject);
				return;
			}
		}
	}
	/// <summary>
	/// The data and list entries are removed at once, but the view stays in the scene for delay
	/// seconds before it is destroyed.
	/// </summary>
	public void DeleteMonster(MonsterLogic monster,float delay)
	{
		GameDataCenter.Instance.RemoveMonster(monster.mMonster);
		this.mMonsterList.Remove(monster);
		GameObject.Destroy(monster.gameObject,delay);
		UpdateUI();
	}
	/// <summary>
	/// Q adds 1000 experience, M adds 10000 money and L plays the level-up effect. The else-if
	/// chain handles at most one key per frame.
	/// </summary>
	void UpdateDebug()
	{
		if(Input.GetKeyDown(KeyCode.Q))
		{
			GameDataCenter.Instance.AddExperience(1000);
			UpdateUI();
		}else if(Input.GetKeyDown(KeyCode.M))
		{
			GameDataCenter.Instance.AddMoney(10000);
			UpdateUI();
		}else if(Input.GetKeyDown(KeyCode.L))
		{
			this.ShowLvUp();
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Init runs once, on the first frame.
		if(!mIsInit)
		{
			mIsInit = true;
			Init();
		}
		// Escape saves immediately, bypassing the save throttle, and then quits.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			GameDataCenter.Instance.SaveData();
			Application.Quit();
		}
		UpdateDebug();
		CheckTouching();
		UpdateTalk();
		SaveUpdate();
		UpdateCountMoney();
		UpdateMailCount();
		// Drains the backlog one simulated second at a time, at most 10 per frame, so a 300 s
		// backlog takes 30 frames unless it ends early.
		if(this.mPassSecond > 0)
		{
			// An empty scene has nothing to simulate, so the backlog is dropped.
			if(GameDataCenter.Instance.IsEmpty())
			{
				mPassSecond = 0;
			}
			for(int i = 0; i < 10 && mPassSecond > 0; i++)
			{
				mPassSecond--;
				GameDataCenter.Instance.UpdateMonsterForce(1);

				// Once IsFull reports true, the remaining backlog is handed to UpdateMonster in a
				// single call and cleared.
				if(GameDataCenter.Instance.IsFull())
				{
					GameDataCenter.Instance.UpdateMonster(mPassSecond);
					mPassSecond = 0;
				}
			}
		}
	}
	/// <summary>
	/// Destroys every view and recreates them from data. The lists are cleared after the loops,
	/// because Destroy does not touch them.
	/// </summary>
	void RefreshScene()
	{
		foreach(MonsterLogic monster in this.mMonsterList)
		{
			GameObject.Destroy(monster.gameObject);
		}
		foreach(MonsterEggLogic egg in this.mEggList)
		{
			GameObject.Destroy(egg.gameObject);
		}
		this.mMonsterList.Clear();
		this.mEggList.Clear();
		CreateScene();
	}
	
	/// <summary>
	/// The need-water tip is shown while GetWaterTime is zero or less.
	/// </summary>
	public void UpdateWaterTips()
	{
		if(GameDataCenter.Instance.GetWaterTime() > 0)
		{
			Sprite_NeedWater_Tips.SetActive(false);
		}else
		{
			Sprite_NeedWater_Tips.SetActive(true);
		}
	}
	
	/// <summary>
	/// Called every second through InvokeRepeating. The satisfied monster lists are refreshed
	/// first, so the UpdateUI call at the end shows current ids.
	/// </summary>
	void UpdateSecond()
	{
		if(!mCanUpdateSecond)
		{
			return;
		}
		CMonsterManager.Instance.RefreshAllSatisfiedMonster();
		
		// When more than 5 s have passed and no backlog is pending, the gap becomes the backlog,
		// capped at the remaining water time. A 120 s gap with 30 s of water left replays 30 s.
		// The data is then stamped with the current time and the scene is rebuilt for Update to
		// replay.
		if(GameDataCenter.Instance.GetPassSecond() > 5 && mPassSecond <= 0)
		{
			mPassSecond = GameDataCenter.Instance.GetPassSecond();
			mPassSecond = Mathf.Min(mPassSecond,GameDataCenter.Instance.GetLessWaterTime());
			GameDataCenter.Instance.RefreshMonsters(DateTime.Now);
			
			RefreshScene();
		}else
		{
			// A normal tick advances by the reported elapsed seconds, but never by less than 1.
			GameDataCenter.Instance.UpdateMonster(Mathf.Max(1,GameDataCenter.Instance.GetPassSecond()));
			GameDataCenter.Instance.RefreshMonsters(DateTime.Now);
		}
		UpdateUI();		
		UpdateWaterTips();
	}
	
	void UpdateOneSecond()
	{
		GameDataCenter.Instance.UpdateMonster(1);
		GameDataCenter.Instance.RefreshMonsters(DateTime.Now);
	}
	/// <summary>
	/// The 1-based water option chosen in UseWater. MBUseWater reads it after the dialog closes.
	/// </summary>
	int mUsingWater = 1;
	/// <summary>
	/// Unsubscribes first, so it runs once per dialog, and Cancel does nothing. On OK it charges
	/// the price of "Water_n". If AddMoney reports failure, it shows the need-money dialog instead.
	/// </summary>
	void MBUseWater(string btn)
	{
		MessageBox.mClickedEvent -= MBUseWater;
		if(btn == OStringTable.GetString("Tips_OK"))
		{
			// Water durations in seconds by option: 1 → 900 (15 min), 2 → 3600, 3 → 10800, 4 →
			// 36000, 5 → 86400 (one day).
			int[] waterTimes = new int[]{900,3600,10800,36000,86400};
			if(GameDataCenter.Instance.AddMoney(- TableManager.GetPrice("Water_" + mUsingWater.ToString())))
			{
				// The timer starts now. mLastRefresh is also reset, so the next tick does not
				// treat the earlier time as a gap.
				GameDataCenter.Instance.mUseWaterTime = DateTime.Now;
				GameDataCenter.Instance.mUseWaterSeconds = waterTimes[mUsingWater - 1];
				GameDataCenter.Instance.mLastRefresh = DateTime.Now;
				UpdateWaterTips();
				UMengManager.UMengEvent(EUMengEvent.Use_Water,mUsingWater.ToString());
			}else
			{
				this.MessageBoxNeedMoney();
			}
			UpdateUI();
		}
	}
	/// <summary>
	/// On OK, opens the shop's gold tab. Like the other handlers, it unsubscribes first.
	/// </summary>
	void MBNeedMoney(string btn)
	{
		MessageBox.mClickedEvent -= MBNeedMoney;
		if(btn == OStringTable.GetString("Tips_OK"))
		{
			ShowGoldPanel();
		}
	}
	
	public void MessageBoxNeedMoney()
	{
		MessageBox.mClickedEvent += MBNeedMoney;
		GlobalModule.Instance.ShowMessageBox(OStringTable.GetString("Tips_Title_Tips"),OStringTable.GetString("Tips_NeedMoney"),OStringTable.GetString("Tips_OK"),OStringTable.GetString("Tips_Cancel"));
	}
	
	/// <summary>
	/// Label_Sprites lists the satisfied normal ids, a line break, then the special ids, each
	/// followed by "_", for example "3_7_\n12_". It is written only when the normal list exists.
	/// </summary>
	public void UpdateUI()
	{
		string allSprite = string.Empty;
		if( CMonsterManager.Instance.mSatisfiedNormalMonster != null)
		{
			
		
			foreach(CMonster monster in CMonsterManager.Instance.mSatisfiedNormalMonster)
			{
				allSprite += monster.mMonsterID.ToString() + "_";
			}
			allSprite += "\n";
			foreach(CMonster monster in CMonsterManager.Instance.mSatisfiedSpecialMonster)
			{
				allSprite += monster.mMonsterID.ToString() + "_";
			}
			this.Label_Sprites.text = allSprite;
		}
		this.Label_Level.text = string.Empty + GameDataCenter.Instance.mLevel.ToString();
		Bar_Experience.value = GameDataCenter.Instance.GetExperiencePercent();
		UpdateWaterUI();
		// When mMoneyStart is 0, the count starts from the current money, so there is no count-up
		// from zero. Otherwise it starts from the label's displayed value, so a count in progress
		// continues from where it is.
		if(mMoneyStart == 0)
		{
			mMoneyStart = GameDataCenter.Instance.mMoney;
		}else
		{
			mMoneyStart = int.Parse(this.Label_Money.text);
		}
		mMoneyEnd = GameDataCenter.Instance.mMoney;
		// Restarts the count animation toward the new total.
		mStartCountMoney = 0f;
	}
	/// <summary>
	/// Writes the interpolated value, rounded up, every frame. From 100 to 150 at progress 0.5 it
	/// shows 125, and it reaches 150 after 0.5 s.
	/// </summary>
	void UpdateCountMoney()
	{
		if(mStartCountMoney < 1)
		{
			mStartCountMoney += Time.deltaTime * 2;
			if(mStartCountMoney > 1)
			{
				mStartCountMoney = 1f;
			}
		}
		Label_Money.text = Mathf.Ceil(Mathf.Lerp(mMoneyStart,mMoneyEnd,mStartCountMoney)).ToString();
	}
	/// <summary>
	/// The remaining water time is the duration minus the elapsed time, floored at 0. At zero, the
	/// bar is hidden and the label reads "00:00".
	/// </summary>
	void UpdateWaterUI()
	{
		TimeSpan ts = DateTime.Now - GameDataCenter.Instance.mUseWaterTime;
		int waitTime = Mathf.Max(GameDataCenter.Instance.mUseWaterSeconds - (int)ts.TotalSeconds, 0);
		
		if(waitTime <= 0)
		{
			this.Label_Tick.text = "00:00";
			Bar_Water.alpha = 0f;
		}else
		{
			Bar_Water.alpha = 1;

			// Formats hours and zero-padded minutes, so 3725 s shows as "1:02". Hours are not
			// padded and seconds are dropped.
			this.Label_Tick.text = (waitTime/3600).ToString() + ":" + (((waitTime % 3600) / 60) >= 10 ? string.Empty : "0") + ((waitTime % 3600)/ 60).ToString();
			// The fill never drops below 0.36 while time remains, so 900 s left of 3600 shows 0.36
			// instead of 0.25.
			this.Bar_Water.value = Mathf.Max(0.36f,(float)waitTime / (float)GameDataCenter.Instance.mUseWaterSeconds);
		}
	}
	public void UseWater(GameObject obj)
	{	
		if(mGameMode == 2)
		{
			return;
		}
		int[] waterTimes = new int[]{900,3600,10800,36000,86400};
		
		// The water option is the third '_' part of the clicked object's name, so "Btn_Water_3"
		// gives 3. A name with fewer parts throws.
		int waterType = int.Parse(obj.name.Split('_')[2]);
		mUsingWater = waterType;
		MessageBox.mClickedEvent += MBUseWater;
		GlobalModule.Instance.ShowMessageBox(OStringTable.GetString("Tips_Title_Tips"),string.Format(OStringTable.GetString("Tips_UseWater_Use"),TableManager.GetPrice("Water_" + mUsingWater.ToString()),OStringTable.GetString("UI_Water_" + waterType.ToString())),OStringTable.GetString("Tips_OK"),OStringTable.GetString("Tips_Cancel"));
	}
	
	public void OnBtnLitGame()
	{
		Panel_MiniGame.OpenPanel();
	}
	/// <summary>
	/// Counts the scene views in mMonsterList and mEggList, not the data lists, against
	/// mMaxMonsters.
	/// </summary>
	public bool CanAddNew()
	{
		if (mMonsterList.Count + mEggList.Count < GameDataCenter.Instance.mMaxMonsters) {
			return true;
		}else
		{
			return false;
		}
	}
	public void OnApplicationQuit()
	{
		Debug.Log(GameDataCenter.Instance.mLastRefresh.ToString());
		GameDataCenter.Instance.SaveData();
	}
	/// <summary>
	/// Cycles the theme from 1 to 14 and wraps 14 back to 1. It only stores the value through
	/// SetTheme; the background is redrawn by SetThemeBG.
	/// </summary>
	public void AddTheme()
	{
		GameDataCenter.Instance.mTheme++;
		if(GameDataCenter.Instance.mTheme > 14)
		{
			GameDataCenter.Instance.mTheme = 1;
		}
		GameDataCenter.Instance.SetTheme(GameDataCenter.Instance.mTheme);
	}
	/// <summary>
	/// Toggles the food panel. Opening it closes the water panel, and OnIBtnWater does the reverse,
	/// so at most one of the two is open.
	/// </summary>
	public void OnIBtnFood()
	{
		if(Panel_Foods.activeSelf)
		{
			ClosePanelFood();
		}else
		{
			OpenPanelFood();
			ClosePanelWater();
		}
	}
	public void OpenPanelFood()
	{
		Panel_Foods.SetActive(true);
	}
	public void ClosePanelFood()
	{
		Panel_Foods.SetActive(false);
	}
	public void OnIBtnWater()
	{
		if(Panel_Water.activeSelf)
		{
			ClosePanelWater();
		}else
		{
			OpenPanelWater();	
			ClosePanelFood();
		}
	}
	public void OpenPanelWater()
	{
		Panel_Water.SetActive(true);
	}
	public void ClosePanelWater()
	{
		Panel_Water.SetActive(false);
	}
	public void OpenPanelShop()
	{
		Panel_Shop.ShowPanel();
	}
	public void OpenPanelShowRoom()
	{
		Panel_ShowRoom.ShowPanel();
	}
	/// <summary>
	/// On OK, starts the platform login and opens a browser page that carries the device id.
	/// </summary>
	void MBAskLogin(string btn)
	{
		MessageBox.mClickedEvent -= MBAskLogin;
		if(OStringTable.GetString("Tips_OK") == btn)
		{
			PlatformManager.Login();
			Application.OpenURL("http://login.example/qq_device_login.php/?device_id=" + OOWWW.Instance.mDeviceID);
		}
	}
	/// <summary>
	/// An empty player open id means there is no login, so a login prompt is shown instead of the
	/// mail panel. OpenPanelShare follows the same rule.
	/// </summary>
	public void OpenPanelMail()
	{
		if (OOWWW.Instance.mPlayerOpenID == string.Empty) {
			MessageBox.mClickedEvent += MBAskLogin;
			GlobalModule.Instance.ShowMessageBox(OStringTable.GetString("Tips_Title_Tips"),OStringTable.GetString("Tips_NeedLogin"),OStringTable.GetString("Tips_OK"),OStringTable.GetString("Tips_Cancel"));
		}else
		{
			Panel_Mail.ShowPanel();
		}
	}
	public void OpenPanelShare()
	{
		if (OOWWW.Instance.mPlayerOpenID == string.Empty) {
			MessageBox.mClickedEvent += MBAskLogin;
			GlobalModule.Instance.ShowMessageBox(OStringTable.GetString("Tips_Title_Tips"),OStringTable.GetString("Tips_NeedLogin"),OStringTable.GetString("Tips_OK"),OStringTable.GetString("Tips_Cancel"));
		}else
		{
			Panel_SharePop.ShowPanel();
		}
	}
	/// <summary>
	/// Builds an egg from string fields parsed with int.Parse, which throws on a missing or
	/// non-numeric value, then adds it to the data and the scene.
	/// </summary>
	void ResRecycleEgg(Hashtable eggHash)
	{
		OEgg egg = new OEgg();
        egg.mEggID = int.Parse((string)eggHash["egg_id"]);
        egg.mMotherID = int.Parse((string)eggHash["monster_id"]);
        egg.mPropertyString += "_Bag_";
        egg.mGeneration = int.Parse((string)eggHash["egg_generation"]);
        AddSceneEgg(egg);
	}
	/// <summary>
	/// For item type "1", builds an egg whose property string gains "_Bag_ID:&lt;sender open
	/// id&gt;_". For type "2", MiniJSON yields send_money as a double, which is truncated to int
	/// before it is credited. Other types are ignored.
	/// </summary>
	public void ResUseMailItem(Hashtable useItem)
	{
		if((string)useItem["item_type"] == "1")
        {
	        Hashtable eggHash = (Hashtable)MiniJSON.jsonDecode((string)useItem["item_info"]);
	        OEgg egg = new OEgg();
	        egg.mEggID = int.Parse((string)eggHash["egg_id"]);
	        egg.mMotherID = int.Parse((string)eggHash["monster_id"]);
	        egg.mPropertyString += "_Bag";
			egg.mPropertyString += "_ID:" + (string)eggHash["player_openid"];
			egg.mGeneration = int.Parse((string)eggHash["egg_generation"]);
	        egg.mPropertyString += "_";
	        AddSceneEgg(egg);
        }
        else if((string)useItem["item_type"] == "2")
        {
            Hashtable goldHash = (Hashtable)MiniJSON.jsonDecode((string)useItem["item_info"]);
            int value = (int)((double)goldHash["send_money"]);
			GameDataCenter.Instance.AddMoney(value);
        }
	}
	/// <summary>
	/// Shows the hand sprite at the given position and fades it to transparent over 0.5 s.
	/// </summary>
	public void SetCollectHand(Vector3 vc3)
	{
		Hand_Collect_Sprite.transform.localPosition = vc3;
		Hand_Collect_Sprite.alpha = 1;
		TweenAlpha.Begin(Hand_Collect_Sprite.gameObject,0.5f,0);
	}
	/// <summary>
	/// Switches between mode 1 and mode 2 and swaps the button sprite. It closes both panels in
	/// either direction and shows or hides the collider mask to match.
	/// </summary>
	public void OnBtnCollectHand()
	{
		if(this.mGameMode == 1)
		{
			this.mGameMode = 2;
			Hand_Btn_Sprite.spriteName = "Game_hands_2";
			ClosePanelFood();
			ClosePanelWater();
			ShowCollectMask();
		}else if(this.mGameMode == 2)
		{
			this.mGameMode = 1;
			Hand_Btn_Sprite.spriteName = "Game_hands_1";
			HideCollectMask();
			ClosePanelFood();
			ClosePanelWater();
		}
	}
	public void PopEffectSmoke(Vector3 pos)
	{
		GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Effect/Effect_Smoke"));
		obj.transform.parent = this.Panel_Pop;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = pos;
		Destroy(obj,1f);
	}
	/// <summary>
	/// When a Theme/Theme_n asset exists, applies its background and bottle textures and replaces
	/// the bottle collider with a new instance at the fixed offset (-12, -16). If the asset is
	/// missing, the visuals stay as they were. The scene is rebuilt in both cases.
	/// </summary>
	public void SetThemeBG(int theme)
	{
		SceneGroup group = (SceneGroup)Resources.Load("Theme/Theme_" + theme.ToString());
		if(group)
		{
			Texture_BG.mainTexture = group.mTextureBG;
			Texture_Bottle.mainTexture = group.mTextureBottle;
			Texture_Bottle.MakePixelPerfect();
			if(mBottleCollider != null) Destroy(mBottleCollider);		
			mBottleCollider = (GameObject)GameObject.Instantiate(group.mCollider);
			mBottleCollider.transform.parent = Texture_Bottle.transform.parent;
			mBottleCollider.transform.localPosition = new Vector3(-12,-16,0);
			mBottleCollider.transform.localScale = Vector3.one;
		}
		RefreshScene();
	}
	public void ShowMonsterInfo(int showID)
	{
		Panel_Monster_Info.OpenPanel(showID);
	}
	
	void OnDebugAddMoney()
	{
		UpdateUI();
	}
	
	/// <summary>
	/// Returns every monster whose mState is not 6.
	/// </summary>
	List<MonsterLogic> GetLiveMonster()
	{
		List<MonsterLogic> logics = new List<MonsterLogic>();
		
		foreach(MonsterLogic logic in this.mMonsterList)
		{
			if(logic.mState != 6)
			{
				logics.Add(logic);
			}
		}
		return logics;
	}
	
	/// <summary>
	/// Clears any current speaker, then picks a random monster from GetLiveMonster, sets a talk
	/// line from TableManager, and schedules HideTalk after 5 s. With no such monster, no bubble is
	/// shown.
	/// </summary>
	public void ShowTalk()
	{
		Talking_Object = null;
		List<MonsterLogic> logics = GetLiveMonster();
		if(logics.Count > 0)
		{
			MonsterLogic logic = logics[UnityEngine.Random.Range(0,logics.Count)];
			Talking_Object = logic.gameObject;
			
			Label_Sprite_Talk.text = TableManager.GetTalk();
			Invoke("HideTalk",5f);
			// Random.Range(1, 10) yields 1 to 9. Values 5 to 9 play the laugh, so it plays 5 times
			// in 9, and 1 to 4 pick a numbered sound.
			int soundIndex = UnityEngine.Random.Range(1,10);
			if(soundIndex > 4)
			{
				OOAudioPlayer.Instance.PlaySound("Sound_Laugh");
			}else
			{
				OOAudioPlayer.Instance.PlaySound("Sound_Random_" + soundIndex.ToString());
			}
		}
		
	}
	public void HideTalk()
	{
		Talking_Object = null;
	}
	
	/// <summary>
	/// During help, the whole method is skipped, including the bubble positioning.
	/// </summary>
	public void UpdateTalk()
	{
		if(GameDataCenter.Instance.IsGameHelp)
		{
			return;
		}
		if(this.mTalkDelay > 0)
		{
			this.mTalkDelay -= Time.deltaTime;
			
			if(this.mTalkDelay <= 0)
			{
				ShowTalk();
				// The next bubble comes after a whole number of seconds from 10 to 14, because the
				// integer Random.Range excludes 15.
				mTalkDelay = UnityEngine.Random.Range(10,15);
			}
		}
		if(Talking_Object != null)
		{
			Sprite_Talk.transform.localPosition = Talking_Object.transform.localPosition;
		}else
		{
			// With no speaker, the bubble is parked far off-screen at MAX_POSITION instead of
			// being deactivated.
			Sprite_Talk.transform.localPosition = MAX_POSITION;
		}
	}
	public Vector3 MAX_POSITION =new Vector3(9999,9999,0);
	/// <summary>
	/// Drops the food at a random x from -100 to 99 and a height of 250, with a random whole-degree
	/// rotation from 0 to 359.
	/// </summary>
	public void OnUseFood(int foodID)
	{
		GameObject obj = (GameObject)GameObject.Instantiate((GameObject)Resources.Load("Prefabs/Object_Food"));
		obj.transform.parent = this.Panel_Monsters;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = new Vector3(UnityEngine.Random.Range(-100,100),250,0);
		obj.transform.localEulerAngles = new Vector3(0,0,UnityEngine.Random.Range(0,360));
		obj.GetComponent<FoodLogic>().mFoodID = foodID;
	}
	
	/// <summary>
	/// Opens the shop on tab 2. ShowItemPanel opens tab 0 and is blocked during help instead of in
	/// mode 2.
	/// </summary>
	public void ShowGoldPanel()
	{
		if(mGameMode == 2)
		{
			return;
		}
		Panel_Shop.ShowPanel();
		Panel_Shop.SelectPanel(2);
	}
	
	public void ShowItemPanel()
	{
		
		if(GameDataCenter.Instance.IsGameHelp)
		{
			return;
		}
		Panel_Shop.ShowPanel();
		Panel_Shop.SelectPanel(0);
	}
	public GameObject[] Texture_Colliders;
    /// <summary>
    /// Enables every mask object. On the "MM" channel it then disables entries 2 and 3, so the
    /// array needs at least four entries there.
    /// </summary>
    public void ShowCollectMask()
    {
        foreach(GameObject tex in this.Texture_Colliders)
        {
            tex.SetActive(true);
        }
        if(PlatformManager.Channel == "MM")
        {
            Texture_Colliders[2].SetActive(false);
            Texture_Colliders[3].SetActive(false);
        }
    }
    public void HideCollectMask()
    {
        foreach(GameObject tex in this.Texture_Colliders)
        {
            tex.SetActive(false);
        }
    }
	public UITexture Texture_LvUp;
	/// <summary>
	/// Plays the clap sound and fades the level-up texture's alpha from 2 to 0 over 2 s.
	/// </summary>
	public void ShowLvUp()
	{
		OOAudioPlayer.Instance.PlaySound("Sound_Clap");
    	this.Texture_LvUp.alpha = 2;
		TweenAlpha.Begin(Texture_LvUp.gameObject,2,0);
	}
	
	public UISprite Sprite_Mail_Count;
	public UILabel Label_Mail_Count;
	
	/// <summary>
	/// Called every frame to show the mail badge with the count while any mail is stored, and to
	/// hide it otherwise.
	/// </summary>
	public void UpdateMailCount()
	{
		if(GameDataCenter.Instance.mNet_MailList.Count > 0)
		{
			Sprite_Mail_Count.alpha = 1f;
			Label_Mail_Count.text = GameDataCenter.Instance.mNet_MailList.Count.ToString();
		}else
		{
			Sprite_Mail_Count.alpha = 0f;
		}
	}
	
	public void ShowHelpPop()
	{
		Panel_Help_Pop.ShowPanel();
	}

	/// <summary>
	/// On resume without a login, posts a device check. OOWWWRet stores the returned open id and
	/// logs in.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		Debug.Log("OnApplicationPause:" + pause.ToString());
		if(!pause && OOWWW.Instance.mPlayerOpenID == string.Empty)
		{
			mID_CheckDevice2 = OOWWW.Instance.PostCheckDevice();
		}
	}
	/// <summary>
	/// Gaining focus does the same check. Because mID_CheckDevice2 keeps only the latest id, only
	/// the newest check's reply is acted upon.
	/// </summary>
	void OnApplicationFocus(bool focusStatus) {
    	Debug.Log(focusStatus);
    	if(focusStatus && OOWWW.Instance.mPlayerOpenID == string.Empty)
    	{
    		mID_CheckDevice2 = OOWWW.Instance.PostCheckDevice();
    	}
    }
    public EasyMotion2D.Sprite Sprite_Die;
    int mID_CheckDevice2;
}
