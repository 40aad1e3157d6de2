/*
 * Runs the share and send-egg flow. A share or send button stores the target platform (and friend)
 * and opens the egg picker, and the picked egg comes back through SelectEggEnd. SelectEggEnd masks
 * the screen and sends a request, keeping its ID. OOWWWRet routes each reply by that ID: a
 * friend-list reply rebuilds the friend buttons, a successful share deletes the egg locally and
 * hands a link to ShareEnd, and a successful send deletes the egg. The mask is lifted on every
 * share or send reply, whether it succeeded or not.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class GUIPanelSharePop : MonoBehaviour
{
    public UIPanel Panel_Friend;

    public static string mUrl = string.Empty;
    public OEgg mShareEgg;
    public Hashtable mShareHash;
    public int mShareType;

    public OEgg mSelectEgg;
    public void SelectEggEnd(OEgg egg)
    {
        // A null egg returns before the mask is shown or any request is sent.
        if (egg == null)
        {
            return;
        }
        mSelectEgg = egg;

        // Only QQFriend sends to the friend set by OnSendEggToFriend. Every other platform goes
        // through the share request, and ShareEnd picks the outlet once that request succeeds.
        if (mSharePlatform == ESharePlatform.QQFriend)
        {
            GlobalModule.Instance.ShowTopMask();
            //给指定好友赠送虾宝
            mID_SendEgg = OOWWW.Instance.RequestSendEgg(mSelectEgg, mSelectFriend);
        }
        else
        {
            GlobalModule.Instance.ShowTopMask();
            mID_ShareEgg = OOWWW.Instance.ShareEgg(mSelectEgg);
        }

    }
    
    public int mID_GetFriend;
    public int mID_ShareEgg;
    public int mID_SendEgg;

    int mSharePlatformType = 0;//0.微信好友1. 微信朋友圈2.微博 3 地址复制

    public ESharePlatform mSharePlatform;

    void Start()
    {
        UpdateUI();
    }

    // Update is called once per frame
    void Update()
    {

    }
    void OnEnable()
    { 
        // mUrl is static, so clearing it here resets it for every instance of the panel.
        mUrl = string.Empty;
        mSharePlatformType = 0;
        mCanShare = true;
        RefreshFriend();
    }


    public bool mCanShare = true;
    void RefreshFriend()
    {
		int count = mFriendList.Count;
        int friendCount = GameDataCenter.Instance.mNet_FriendList.Count;

		// Existing buttons are reused and rebound, extra friends get new buttons 65 units apart
		// from y = 165 (the fourth at y = -30), and surplus buttons are deactivated. Only newly
		// created buttons are given mSharePop here. The prefab is loaded once, before the creation
		// loop.
		if(friendCount > count)
		{
			for(int i =0; i<count;i++)
			{
				mFriendList[i].SetActive(true);
				mFriendList[i].GetComponent<GUIPanelFriendBtn>().InitData(GameDataCenter.Instance.mNet_FriendList[i]);
			}
			GameObject button_Friend =  (GameObject)Resources.Load("Prefabs/GUI/IBtn_Friend");

            for (int i = count; i < friendCount; i++)
			{
				GameObject go = (GameObject)GameObject.Instantiate(button_Friend);
				go.transform.parent = Panel_Friend.transform;
				go.transform.localScale =Vector3.one;
				go.transform.localPosition = new Vector3(0,165-i*65,0);
				go.GetComponent<GUIPanelFriendBtn>().InitData(GameDataCenter.Instance.mNet_FriendList[i]);
				go.GetComponent<GUIPanelFriendBtn>().mSharePop = this;
				mFriendList.Add(go);
			}

		}
		else
		{
            for (int i = 0; i < friendCount; i++)
			{
				mFriendList[i].SetActive(true);
				mFriendList[i].GetComponent<GUIPanelFriendBtn>().InitData(GameDataCenter.Instance.mNet_FriendList[i]);
			}
            for (int i = friendCount; i < count; i++)
			{
				mFriendList[i].SetActive(false);
			}
		}
    }

    void ClearFriends()
    {
        //clear list       
        foreach (GameObject item in mFriendList)
        {
            item.SetActive(false);
        }
    }
    public void OOWWWRet(Hashtable retTable)
    {
        // Replies are matched by post_index against the stored request IDs in this order, and the
        // first match wins. post_index and post_state must be boxed ints, or the cast throws.
        if ((int)retTable["post_index"] == mID_GetFriend)//friend
        {
            if ((int)retTable["post_state"] == 0)
            {
                // The cached list is emptied before refilling, so a reply without friend_list
                // leaves it empty and RefreshFriend hides every button.
                GameDataCenter.Instance.mNet_FriendList.Clear();
                Hashtable hash = (Hashtable)MiniJSON.jsonDecode((string)retTable["ret_string"]);

                ArrayList list = (ArrayList)hash["friend_list"];
                if (list != null)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        GameDataCenter.Instance.mNet_FriendList.Add((Hashtable)list[i]);
                    }
                }
                RefreshFriend();
            }

        }
        else if ((int)retTable["post_index"] == mID_ShareEgg)
        {
            if ((int)retTable["post_state"] == 0)
            {
                // Only a res_code whose text is "1" counts as success. Otherwise nothing is
                // deleted and no link is built, but the mask is still hidden below.
                Hashtable hash = (Hashtable)MiniJSON.jsonDecode((string)retTable["ret_string"]);
                //分享者地址
                if (hash["res_code"].ToString() == "1")
                {
                    //delete egg
                    GameMainManager.Instance.DeleteEgg(mSelectEgg);

                    // The link carries the egg_index returned in the reply, not the local egg ID.
                    string index = (string)hash["egg_index"];
                    string link = "http://share.example/MonsterCraftQQ/share_monster.php?egg_index=" + index;

                    ShareEnd(link);
                }

            }
            GlobalModule.Instance.HideTopMask();

        }
        else if ((int)retTable["post_index"] == mID_SendEgg)
        {
            if ((int)retTable["post_state"] == 0)
            {
                Hashtable hash = (Hashtable)MiniJSON.jsonDecode((string)retTable["ret_string"]);
                if (hash["res_code"].ToString() == "1")
                {
                    //delete egg
                    GameMainManager.Instance.DeleteEgg(mSelectEgg);

                }

            }

            GlobalModule.Instance.HideTopMask();

        }
    }

    public void ShowPanel()
    {
        GameDataCenter.Instance.mCanEggIncubation = false;
        gameObject.SetActive(true);
        UpdateUI();
    }
    public void ClosePanel()
    {
        GameDataCenter.Instance.mCanEggIncubation = true;
        gameObject.SetActive(false);
    }
    void UpdateUI()
    {
    }
    public string mFriendID = string.Empty;
    List<GameObject> mFriendList = new List<GameObject>();
    public string mSelectFriend = string.Empty;
    private string mEggIndex = "1";
    private string mEggID = "1";

    public void OnSendEggToFriend(string friend)
    {
        //when press send btn, set send friend id
        mSelectFriend = friend;
        mSharePlatform = ESharePlatform.QQFriend;
        ShowSelectEgg();
    }

    public void OnBtnSendEgg()
    {
    }

    void MBCopyLink(string btn)
    {
    
    }
    void MBShareWechat(string btn)
    {
        
    }

    void MBShareWeibo(string btn)
    {
        
    }

    public void ShowSelectEgg()
    {
        GameMainManager.Instance.Panel_SelectEgg.ShowPanel();
    }

    public void OnShareToWechatSession()
    {
        //to wechat
        mSharePlatform = ESharePlatform.WechatSession;

        ShowSelectEgg();
    }
    public void OnShareToWechat()
    {
        //to wechat
        mSharePlatform = ESharePlatform.WechatTimeline;
        ShowSelectEgg();
        
    }
    public void OnShareToWeibo()
    {
        mSharePlatform = ESharePlatform.Weibo;
        ShowSelectEgg();

    }
    public void OnCopyLink()
    {
    }
    string GetPath(string eggID)
    {
        // On Android the egg image is read from the writable data path under EggFile, and on other
        // platforms from StreamingAssets. For example, egg ID 5 gives ".../EggFile/Egg_5.png" on
        // Android.
        if (Application.platform == RuntimePlatform.Android)
        {
            return GameDataCenter.Instance.CanWritePath + "/EggFile/Egg_" + eggID + ".png";
        }
        else
        {
            return Application.streamingAssetsPath + "/Egg_" + eggID + ".png";
        }
    }
    void ShareEnd(string shareLink)
    {
        // mEggID is taken from mSelectEgg, so SelectEggEnd must have stored the egg first. A
        // platform outside these three branches, such as QQFriend, shares nothing here.
        mEggID = mSelectEgg.mEggID.ToString();

        mUrl = shareLink;
        if (mSharePlatform == ESharePlatform.WechatSession)
        {

            //统计 分享类型
            UMengManager.UMengEvent(EUMengEvent.Share_Type,"微信好友");
            PlatformManager.ShareToWechatFriend(mUrl, GetPath(mEggID));
        }
        else if (mSharePlatform == ESharePlatform.Weibo)
        {
            //统计 分享类型
            UMengManager.UMengEvent(EUMengEvent.Share_Type,"新浪微博");
            PlatformManager.ShareToWeibo(mUrl, GetPath(mEggID));

        }
        else if (mSharePlatform == ESharePlatform.WechatTimeline)
        {
            //统计 分享类型
            UMengManager.UMengEvent(EUMengEvent.Share_Type,"微信朋友圈");
            PlatformManager.ShareToWechat(mUrl, GetPath(mEggID));

        }
    }
}
