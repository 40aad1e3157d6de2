/*
 * Keeps one persistent component that sends numbered requests to a game server and fetches avatar
 * images. Each Request/Post method builds a Hashtable with a string "command" code, and
 * PostDataHash gives it the next index and starts a coroutine that JSON-encodes the table into the
 * single form field "post_hash" and posts it to mPostUrl. SetWWWConfig must set mPostUrl before
 * any post. Results go back as an "OOWWWRet" message to every GameObject, so listeners match
 * replies by the returned index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>  
/// 远程访问类  
/// </summary>  
public class OOWWW : MonoBehaviour
{
	static OOWWW mInstance;				//自身实例
	static public string mPostUrl = string.Empty;	//POST网址
	/// <summary>
	/// Per-process request counter shared by all posts; Start sets it to 0, and each PostDataHash
	/// raises it by one before using it.
	/// </summary>
	static public int mPostCount;	//服务器post次数，以此来做索引编号
	
	
	
	public string mPlayerOpenID
	{
		// Stored under the key "PlayerOpoenID" as spelled; reads give an empty string until a
		// value has been set, and the setter saves PlayerPrefs at once.
		get{ return PlayerPrefs.GetString("PlayerOpoenID", string.Empty) ; }
		set
		{
			PlayerPrefs.SetString("PlayerOpoenID", value);
			PlayerPrefs.Save();
		}
	}
	
	
	public string mDeviceID{
		get{
			// Recomputed on every read by passing the platform device identifier through
			// DeHack.MD5.
			return DeHack.MD5(SystemInfo.deviceUniqueIdentifier);
		}
	}
	
	//自身实例
	public static OOWWW Instance {
		get{ 
			if (mInstance == null)
			{
                // Created on first access; OnEnable then marks it DontDestroyOnLoad so it outlives
                // scene changes.
                GameObject go = new GameObject();
				go.name = "__OOWWW";
                mInstance = go.AddComponent<OOWWW>();
			}
			return mInstance;
		}
	}

	private void OnEnable()
	{
		DontDestroyOnLoad(this.gameObject);
	}
	// Use this for initialization
	private void Start() {
		mPostCount = 0;
	}

	private void Update()
	{
	}
	
	//初始化WWW设置
	public void SetWWWConfig(string postUrl)
	{
		mPostUrl = postUrl;
	}

	public int PostDataHash(System.Collections.Hashtable postHash)
	{
		// Incremented before the coroutine starts, so with the counter at 0 the first call returns
		// 1 and its reply carries post_index 1.
		mPostCount++;
		StartCoroutine(StartPostDataHash(mPostCount, postHash));
		return mPostCount;
	}

	//使用Hash Post数据包
	private IEnumerator StartPostDataHash(int postIndex, System.Collections.Hashtable postHash)
	{
		WWWForm form = new WWWForm();
		form.AddField("post_hash", MiniJSON.jsonEncode(postHash));

		WWW www = new WWW(mPostUrl, form);
		// Suspends until the request finishes; the reply is then reported from a later frame.
		yield return www;
		if (www.error == null) {
			Debug.Log(www.text);
			// post_state 0 carries the response body; 1 carries the error text instead.
			SendWWWToAll(postIndex, 0, www.text);
		} else {
			Debug.Log(www.error);
			SendWWWToAll(postIndex, 1, www.error );
		}
	}

	public void DownLoadHead(string playerOpenID)
	{
		StartCoroutine(StartDownLoadHead(playerOpenID));
	}

	private IEnumerator StartDownLoadHead(string playerOpenID){

		// When the head list already holds a non-null entry for this id, no download happens.
		if( null != GameDataCenter.Instance.mNet_HeadList[playerOpenID] )
			yield break;

		string url = "http://q.qlogo.cn/qqapp/YOUR_QQ_APP_ID/" + playerOpenID + "/40";
		WWW www = new WWW(url);
		yield return www;

		if (www.error == null) {
			// Stored only on success, so after a failure the entry stays empty and a later call
			// tries again.
			GameDataCenter.Instance.mNet_HeadList[playerOpenID] = www.texture;
		} 
	}

	//将得到的www返回结果发送给所有的GameObject
	private void SendWWWToAll(int postIndex, int postState, string retString)
	{
		// Every GameObject found receives the message; DontRequireReceiver keeps objects without
		// an OOWWWRet handler from raising an error.
		GameObject[] objectArr = (GameObject[])UnityEngine.Object.FindObjectsOfType (typeof(GameObject));

		System.Collections.Hashtable hash = new System.Collections.Hashtable ();
		hash["post_index"] = postIndex;
		hash["post_state"] = postState;
		hash["ret_string"] = retString;

		foreach (GameObject obj in objectArr)
		{
			obj.SendMessage("OOWWWRet", hash, SendMessageOptions.DontRequireReceiver);
		}
	}

	public int RequestMailList()
	{
		System.Collections.Hashtable hash = new System.Collections.Hashtable();
		hash["command"] = "210";
		hash["player_openid"] = mPlayerOpenID;
		return PostDataHash(hash);

	}

	/// <summary>
	/// 上传关卡数据
	/// </summary>
	/// <returns>The post level.</returns>
	public int RequestPostLevel()
	{
		System.Collections.Hashtable hash = new System.Collections.Hashtable();
		hash["command"] = "102";
		hash["player_openid"] = mPlayerOpenID;
		hash["player_level"] = GameDataCenter.Instance.mLevel;

		
		return PostDataHash(hash);
	}

	//使用邮件道具
	public int RequestUseMailItem(string itemID)
	{
		System.Collections.Hashtable hash = new System.Collections.Hashtable();
		hash["command"] = "211";
		hash["player_openid"] = mPlayerOpenID;
		hash["item_id"] = itemID;
		return PostDataHash(hash);
	}

	//SendToFriends RequestGetFriend Request
	public int RequestGetFriend()
	{
		System.Collections.Hashtable hash = new System.Collections.Hashtable();
		hash["command"] = "103";
		hash["player_openid"] = mPlayerOpenID;
		
		return PostDataHash(hash);
	}
	//上传分享蛋 command 201
	public int ShareEgg(OEgg egg)
	{
		System.Collections.Hashtable hash = new System.Collections.Hashtable();
		hash["command"] = "201";
		hash["player_openid"] = mPlayerOpenID;
		
		System.Collections.Hashtable eggHash = new System.Collections.Hashtable();
		eggHash["player_openid"] = mPlayerOpenID;
		eggHash["monster_id"] = egg.mMotherID;
		eggHash["egg_id"] = egg.mEggID;
		eggHash["egg_generation"] = egg.mGeneration;
		eggHash["egg_json"] = egg.mPropertyJson;
		Debug.Log(egg.mPropertyJson);
		hash["egg_info"] = eggHash;
		
		return PostDataHash(hash);
	}

	//赠送蛋or粉碎 command 214
	public int RequestSendEgg(OEgg egg, string friendID)
	{
		System.Collections.Hashtable hash = new System.Collections.Hashtable();
		hash["command"] = "214";
		// send_type is 0 here; this method sends no other value.
		hash["send_type"] = 0;
		hash["friend_id"] = friendID;
		hash["player_openid"] = mPlayerOpenID;
		
		System.Collections.Hashtable eggHash = new System.Collections.Hashtable();
		eggHash["player_openid"] = mPlayerOpenID;
		eggHash["monster_id"] = egg.mMotherID.ToString();
		eggHash["egg_id"] = egg.mEggID.ToString();
		eggHash["egg_generation"] = egg.mGeneration.ToString();
		// Unlike ShareEgg, the egg fields are turned into strings and egg_info is itself a JSON
		// string, so it is encoded twice inside post_hash.
		hash["egg_info"] = MiniJSON.jsonEncode(eggHash);
		
		return PostDataHash(hash);
	}

	public int RequestSendMoney(int moneyPost, string friendID)
	{
		//发送金币 command 202
		System.Collections.Hashtable hash = new System.Collections.Hashtable();
		hash["command"] = "202";
		hash["friend_id"] = friendID;
		hash["player_openid"] = mPlayerOpenID;
		
		System.Collections.Hashtable moneyHash = new System.Collections.Hashtable();
		moneyHash["player_openid"] = mPlayerOpenID;
		moneyHash["send_money"] = moneyPost;
		
		// moneyHash stays a nested table, so send_money keeps its integer type in the encoded
		// JSON.
		hash["money_info"] = moneyHash;
		return PostDataHash(hash);
	}

	/// <summary>
	/// 登陆时用，获取是否绑定设备, QQ空间好友
	/// </summary>
	/// <returns>The login.</returns>
	public int PostLogin()
	{
		System.Collections.Hashtable hash = new System.Collections.Hashtable();
		hash["player_openid"] = Instance.mPlayerOpenID;
		hash["command"] = "101";
		hash["login_type"] = "1";
		return PostDataHash(hash);
		
	}
	
	/// <summary>
	/// 获取这台设备的ID
	/// </summary>
	/// <returns>The check device.</returns>
	public int PostCheckDevice()
	{
		Debug.Log("PostCheckDevice");
		System.Collections.Hashtable hash = new System.Collections.Hashtable();
		hash["command"] = "104";
		// Sends the hashed device id and, unlike the other commands, no player_openid.
		hash["device_id"] = mDeviceID;
		return PostDataHash(hash);		
	}

}
