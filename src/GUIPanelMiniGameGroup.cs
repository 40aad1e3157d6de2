/*
 * Entry button for one mini-game that costs a heart per play. Hearts and the last refill time are
 * stored per game index through GameDataCenter, and one heart returns every ResetTime seconds up
 * to MaxHeart. OnEnable credits hearts earned while away, and a once-a-second tick shows the
 * countdown and adds hearts. Entering spends a heart, saves, flies a heart sprite to the start
 * button and loads the scene a second later. With no hearts, the player is offered a full set for
 * 1000 money.
 */
using UnityEngine;
using System;

public class GUIPanelMiniGameGroup : MonoBehaviour {
	public UISprite[] SpriteList;
	public GameObject IBtn_Start;
	public UILabel Label_Time;

	int MaxHeart = 3;

	public int mDecount = 0;

	/// <summary>
	/// Seconds per heart refill: 600 is ten minutes.
	/// </summary>
	int ResetTime = 600;
	public int mHeartCount
	{	
		// Stored under a per-game key such as Game_Heart_2; when the key is missing, the value
		// defaults to MaxHeart.
		get{return GameDataCenter.Instance.GetInt("Game_Heart_" + mGameIndex.ToString(),MaxHeart);}
		set{GameDataCenter.Instance.SetInt("Game_Heart_" + mGameIndex.ToString(),value);}
	}

	public DateTime mLastPlayTime
	{
		get
		{
			if(GameDataCenter.Instance.GetDateTime ("Game_Time_" + mGameIndex.ToString(),System.DateTime.Now) == System.DateTime.Now)
			{
				GameDataCenter.Instance.SetDateTime("Game_Time_" + mGameIndex.ToString(),System.DateTime.Now);
			}
			return GameDataCenter.Instance.GetDateTime("Game_Time_" + mGameIndex.ToString(),System.DateTime.Now);
		}
		set{GameDataCenter.Instance.SetDateTime("Game_Time_" + mGameIndex.ToString(),value);}
	}

	public UISprite Sprite_Heart_Move;


	public int mGameIndex = 1;

	void OnEnable()
	{
		if(mHeartCount < MaxHeart)
		{
			GetTick();
		}
		UpdateHeartUI();
	}

	// Use this for initialization
	void Start () {
		InvokeRepeating("UpdateTick",0,1.0f);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void UpdateUI()
	{

	}


	/// <summary>
	/// Credits whole refill periods since the last play time. With 0 hearts and 1500 s elapsed,
	/// delt is 2, hearts become 2 and the time moves forward 1200 s, which keeps the 300 s already
	/// earned toward the next heart.
	/// </summary>
	int GetTick()
	{
		TimeSpan timeSpan = System.DateTime.Now - mLastPlayTime;
		int delt = ((int)timeSpan.TotalSeconds) / ResetTime;
		mHeartCount += delt;
		mHeartCount = Mathf.Min(mHeartCount,MaxHeart);
		if(mHeartCount < MaxHeart && delt > 0)
		{
			mLastPlayTime = mLastPlayTime.AddSeconds(ResetTime * delt);
		}
		timeSpan = System.DateTime.Now - mLastPlayTime;
		return (int) timeSpan.TotalSeconds;
	}

	void UpdateTick()
	{
		if(mHeartCount < MaxHeart)
		{
			Label_Time.alpha = 1.0f;
			TimeSpan timeSpan = System.DateTime.Now - mLastPlayTime;
			int waitTime = ResetTime - (int) timeSpan.TotalSeconds;
			// Seconds are not zero-padded, so 65 s left shows as 1:5.
			Label_Time.text = (waitTime / 60) + ":" + waitTime % 60;
			// At zero, one heart is added and the clock moves on one period, which keeps any
			// overrun.
			if(waitTime <= 0)
			{
				mHeartCount ++;
				mLastPlayTime = mLastPlayTime.AddSeconds(ResetTime);
				UpdateHeartUI();
			}
		}else
		{
			Label_Time.alpha = 0;
		}
	}

	void UpdateHeartUI()
	{
		for(int i = 0 ; i < SpriteList.Length ; i ++)
		{
			SpriteList[i].alpha = 0;
			SpriteList[i].transform.localPosition = new Vector3(-60 + 60 * i,15,0);
		}
		// Shows the first mHeartCount sprites, so the count must not exceed SpriteList.Length.
		for(int i = 0 ; i < mHeartCount ; i ++)
		{
			SpriteList[i].alpha = 1;
		}
	}

	void UseHeart()
	{
		// The refill clock starts only when a heart is spent from a full set; below the maximum it
		// keeps running from the earlier time.
		if(mHeartCount == MaxHeart)
		{
			mLastPlayTime = DateTime.Now;
		}
		mHeartCount --;
		UpdateTick();
		UpdateHeartUI();
	}

	void MBNeedHeart(string btn)
	{
		MessageBox.mClickedEvent -= MBNeedHeart;
		if(btn == OStringTable.GetString("Tips_OK"))
		{
			if(GameDataCenter.Instance.AddMoney(- 1000))
			{
				mHeartCount = 3;
				UpdateUI();
				UpdateTick();
				UpdateHeartUI();
				UMengManager.UMengEvent(EUMengEvent.Use_Item,"红心");
			}else
			{
				GameMainManager.Instance.MessageBoxNeedMoney();
			}
		}
	}

	void OnEnterGame()
	{
		if(!GameDataCenter.Instance.CanAddNew())
		{
			GlobalModule.Instance.ShowMessageBox(OStringTable.GetString("Tips_Title_Tips")
			                                     ,OStringTable.GetString("Tips_SpriteFull")
			                                     ,OStringTable.GetString("Tips_OK"));
			return ;
		}
		if(mHeartCount > 0)
		{
			// This blocks repeat clicks during the one-second delay before the scene loads.
			if(mIsEntering)
			{
				return ;
			}

			// Game two also needs level 10, and fails without any message.
			if(mGameIndex == 2 && GameDataCenter.Instance.mLevel < 10)
			{
				return ;
			}

			UMengManager.UMengEvent(EUMengEvent.Mini_Game,mGameIndex.ToString());
			UseHeart();
			mIsEntering = true;
			UpdateTick();
			GameDataCenter.Instance.SaveData();
			MoveSpriteHeart();
			Invoke("DelayLoadScene",1.0f);
		}
		else
		{
			MessageBox.mClickedEvent += MBNeedHeart;
			GlobalModule.Instance.ShowMessageBox(OStringTable.GetString("Tips_Title_Tips")
			                                     ,OStringTable.GetString("Tips_NeedHeart")
			                                     ,OStringTable.GetString("Tips_OK")
			                                     ,OStringTable.GetString("Tips_Cancel"));
		}


	}	

	bool mIsEntering = false;

	void DelayLoadScene()
	{
		GlobalModule.Instance.LoadSceneN("MiniGame_" + mGameIndex.ToString());
	}

	public void MoveSpriteHeart()
	{
		// This runs after UseHeart has lowered the count, so the flying heart starts at the sprite
		// just emptied; from 3 hearts it starts at SpriteList[2].
		Sprite_Heart_Move.transform.localPosition = SpriteList[mHeartCount].transform.localPosition;
		Sprite_Heart_Move.gameObject.SetActive(true);
		Sprite_Heart_Move.depth = 99999;
		// Three-point path: the start point, a point halfway across and 100 units up, then the
		// start button.
		Vector3[] path = new Vector3[]{Sprite_Heart_Move.transform.localPosition,
			new Vector3((Sprite_Heart_Move.transform.localPosition.x + IBtn_Start.transform.localPosition.x) / 2.0f,Sprite_Heart_Move.transform.localPosition.y + 100,0),
			IBtn_Start.transform.localPosition};
		iTween.MoveTo(Sprite_Heart_Move.gameObject,iTween.Hash("path",path,"movetopath",false,"islocal",true,"time",0.5f,"easetype",iTween.EaseType.linear));
		Invoke("FadeHeart",0.5f);
	}

	void FadeHeart()
	{
		OOAudioPlayer.Instance.PlaySound("Sound_Use_Heart");
		TweenScale.Begin(Sprite_Heart_Move.gameObject,0.5f,new Vector3(2,2,1));
		TweenAlpha.Begin(Sprite_Heart_Move.gameObject,0.5f,0f);
	}
}
