/*
 * One row in the friend list, filled by InitData from a hashtable with player_openid, player_level
 * and player_name. The first Update fills the labels and requests the friend's head image. Later
 * frames poll the shared head cache until that texture arrives, then stop polling.
 */
using UnityEngine;
using System.Collections;

public class GUIPanelFriendBtn : MonoBehaviour {

	public Hashtable mFriendData;


	public UILabel Label_Name;
	public UILabel Label_Level;

	public string mOpenID;
	public string mFriendLevel;

	public UITexture Texture_Head;

	public GUIPanelSharePop mSharePop;

	public void InitData(Hashtable friend)
	{
		mFriendData = friend;
		mOpenID = (string)mFriendData["player_openid"];
		mFriendLevel = mFriendData["player_level"].ToString();

		// The player's own row greys out its get and send buttons, and OnSendEgg ignores clicks on
		// it.
		if(mOpenID == OOWWW.Instance.mPlayerOpenID)
		{
			transform.FindChild("IBtn_Get/Background").GetComponent<UISprite>().color = new Color(0.5f,0.5f,0.5f);
			transform.FindChild("IBtn_Send/Background").GetComponent<UISprite>().color = new Color(0.5f,0.5f,0.5f);
		}
	}

	// Use this for initialization
	void Start () {
	
	}

	bool mIsInit = false;
	void Init()
	{
		if(mIsInit)return;
		mIsInit = true;
		UpdateUI();
		OOWWW.Instance.DownLoadHead(mOpenID);
	}
	
	// Update is called once per frame
	bool mHead = false;
	void Update () {
		Init();
		if(!mHead)
		{
			// Polls each frame until the cache entry for this open ID is non-null, then assigns it
			// once.
			if(GameDataCenter.Instance.mNet_HeadList[mOpenID] != null)
			{
				Texture_Head.mainTexture = (Texture2D)GameDataCenter.Instance.mNet_HeadList[mOpenID];
				mHead = true;
			}
		}
	}

	void UpdateUI()
	{
		Label_Level.text = "Lv:" + mFriendLevel;
		Label_Name.text = (string)mFriendData["player_name"];


	}

	void OnSendEgg()
	{
		if(mOpenID == OOWWW.Instance.mPlayerOpenID)
		{
			return ;
		}
		if(mSharePop.mCanShare)
		{
			mSharePop.OnSendEggToFriend(mOpenID);
		}

	}
}
