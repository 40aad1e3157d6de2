/*
 * Talks to the game server over HTTP form posts. Each Request method builds a Hashtable with a
 * numeric command string and hands it to PostData, which runs StartPostData as a coroutine.
 * StartPostData adds the player ID, sends the table as JSON in the post_hash field, decodes the
 * JSON reply, and routes it on its command to a handler. The handlers update the shared lists
 * mNet_ShareList and mNet_MailList in GameDataCenter, then notify UI objects through
 * GlobalModule.SendMessageTo. Replies are handled in the order they arrive, not in the order
 * requests were sent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class MonsterCraftNet : MonoBehaviour {
	private const string mPostUrl = "http://game-server.example/MonsterCraft/post_data.php";
	
	private string mServerUrl = "http://game-server.example/MonsterCraft/";
	
	/// <summary>
	/// Stored in PlayerPrefs and read fresh on every get. It is "0" until a server reply supplies
	/// an ID. Setting it saves PlayerPrefs immediately.
	/// </summary>
	public string mDeviceID
	{
		get
		{
			return PlayerPrefs.GetString("DeviceID", "0");
		}
		
		set
		{
			PlayerPrefs.SetString("DeviceID", value);
			PlayerPrefs.Save();
		}
	}
				
	// Use this for initialization
	void Start () {	
	}
	
	// Update is called once per frame
	void Update () {

	}
	
	/// <summary>
	/// Returns at once. Any reply is processed later inside the coroutine.
	/// </summary>
	public void PostData(Hashtable postTable)
	{
		StartCoroutine(StartPostData(postTable));
	}

	/// <summary>
	/// Sends command 201. egg_info is JSON-encoded into a string first, so the server receives a
	/// JSON string nested inside the post_hash JSON.
	/// </summary>
	public void ShareEgg(OEgg egg)
	{
		Hashtable handle_post = new Hashtable();
		handle_post["command"] = "201";
		Hashtable egg_info = new Hashtable();
		egg_info["egg_guid"] = egg.mUDID;
		egg_info["player_id"] = mDeviceID;
		egg_info["monster_id"] = egg.mMotherID;
		egg_info["egg_id"] = egg.mEggID;
		egg_info["egg_generation"] = egg.mGeneration;
		egg_info["egg_json"] = egg.mPropertyJson;
        
		Debug.Log(egg.mPropertyJson);

		handle_post["egg_info"] = MiniJSON.jsonEncode(egg_info);
		PostData(handle_post);
	}
	
	public void RequestUngetList()
	{
		Hashtable handle_post = new Hashtable();
		handle_post["command"] = "212";
		PostData(handle_post);
	}

	public void RequestMailList()
	{
		Hashtable handle_post = new Hashtable();
		handle_post["command"] = "210";
		PostData(handle_post);
	}
	
	public void RequestUseMailItem(string itemID)
	{
		Hashtable handle_post = new Hashtable();
		handle_post["command"] = "211";
		handle_post["item_id"] = itemID;
		PostData(handle_post);
	}
	
	public void RequestRecycleEgg(string eggIndex)
	{
		Hashtable handle_post = new Hashtable();
		handle_post["command"] = "213";
		handle_post["egg_index"] = eggIndex;
		PostData(handle_post);
	}
	
	/// <summary>
	/// send_type 0 sends the full egg description. Unlike ShareEgg, the numeric fields are
	/// converted with ToString and encoded with LitJson's JsonMapper, and egg_json is not included.
	/// </summary>
	public void RequestSendEgg(OEgg egg, string friendID)
	{
		Hashtable handle_post = new Hashtable();


		handle_post["command"] = "214";
		handle_post["send_type"] = 0;
		
		handle_post["friend_id"] = friendID;

		Hashtable egg_info = new Hashtable();
		egg_info["egg_index"] = egg.mUDID;
		egg_info["player_id"] = mDeviceID;
		egg_info["monster_id"] = egg.mMotherID.ToString();
		egg_info["egg_id"] = egg.mEggID.ToString();
		egg_info["egg_generation"] = egg.mGeneration.ToString();
		

		handle_post["egg_info"] = JsonMapper.ToJson(egg_info);

		Debug.Log(handle_post["egg_info"]);

		PostData(handle_post);
	}
	
	/// <summary>
	/// send_type 1 sends only the egg index, with no egg_info, under the same command 214.
	/// </summary>
	public void RequestSendEgg(string eggIndex, string friendID)
	{
		Hashtable handle_post = new Hashtable();
		
		
		handle_post["command"] = "214";
		handle_post["send_type"] = 1;
		
		handle_post["friend_id"] = friendID;
		
		handle_post["egg_index"] = eggIndex;


		PostData(handle_post);
	}

	/// <summary>
	/// Runs as a coroutine and suspends on the WWW request until it finishes. A transport error
	/// skips all handling without any message. A null table still posts a table containing only
	/// player_id.
	/// </summary>
	IEnumerator StartPostData(Hashtable postTable)
	{
		WWWForm form = new WWWForm();
		if (postTable != null)
		{
			// Writes player_id into the caller's table itself.
			postTable["player_id"] = mDeviceID;
			form.AddField("post_hash", MiniJSON.jsonEncode(postTable));
		}
		else
		{
			Hashtable post_able = new Hashtable();
			post_able["player_id"] = mDeviceID;
			form.AddField("post_hash", MiniJSON.jsonEncode(post_able));
		}
		WWW www = new WWW(mPostUrl, form);
		//yield on the post
		yield return www;
		//Return data from response
		if (www.error == null)
		{
			Debug.Log(www.text);
			string returnInfo = www.text;
			
			// A reply that is not a JSON object decodes to null or fails the cast. Only a non-null
			// table is processed.
			Hashtable ret_table = (Hashtable)MiniJSON.jsonDecode(returnInfo);


			if (ret_table != null)
			{
                       	
				// Only commands 201 and 210 to 213 reach a handler. Any other value, including
				// 214, goes straight to the device ID check below.
				string command = (string)ret_table["command"];
				

                            
				if (command == "201")
				{

					ShareEggSuccess(ret_table);

				}
				else if (command == "210")
				{
					Debug.Log(".................");
					//这里收到的是一个Json包，从中检查是否有商品可以领取
					//并按照邮件格式表示出来
					ResMailList(ret_table);
				}
				else if (command == "211")
				{
					ResUseMailItem(ret_table);
				}
				else if (command == "212")
				{	
					ResUngetList(ret_table);
				}
				else if (command == "213")
				{
					ResRecycleEgg(ret_table);
				}
				

                // The first request goes out with player_id "0". The ID from the first decoded
                // reply that carries one is then kept for all later requests.
                if (mDeviceID == "0" || mDeviceID == string.Empty)
                {
                    mDeviceID = (string)ret_table["player_id"];
                }
			}
		}
	}

    private void ResRecycleEgg(Hashtable retHash)
    {
        // JSON numbers decode as double, so they are unboxed to double before narrowing to int.
        int retCode = (int)((double)retHash["res_code"]);
		
        if (retCode == 1)
        {
            string eggIndex = (string)retHash["egg_index"];

            Hashtable changeEgg = null;

            for (int i = 0; i < GameDataCenter.Instance.mNet_ShareList.Count; i++)
            {
                if (eggIndex == (string)GameDataCenter.Instance.mNet_ShareList[i]["egg_index"])
                {
                    changeEgg = GameDataCenter.Instance.mNet_ShareList[i];
                    break;
                }
            }

            if (changeEgg != null)
            {
				// Only result 1 passes the matched share entry to GameMain before removing it from
				// the list. Result 2 removes it silently.
				GlobalModule.Instance.SendMessageTo("GameMain", "ResRecycleEgg", changeEgg);
                GameDataCenter.Instance.mNet_ShareList.Remove(changeEgg);
            }

			// Both handled results clear the shown egg and redraw the share panel from the updated
			// list, even when no entry matched egg_index.
			GlobalModule.Instance.SendMessageTo("Panel_Share", "ClearEgg", null);
			GlobalModule.Instance.SendMessageTo("Panel_Share", "ResUngetList", null);
        }
        else if (retCode == 2)
        {
            string eggIndex = (string)retHash["egg_index"];

            Hashtable changeEgg = null;

            for (int i = 0; i < GameDataCenter.Instance.mNet_ShareList.Count; i++)
            {
                if (eggIndex == (string)GameDataCenter.Instance.mNet_ShareList[i]["egg_index"])
                {
                    changeEgg = GameDataCenter.Instance.mNet_ShareList[i];
                    break;
                }
            }

            if (changeEgg != null)
            {
                GameDataCenter.Instance.mNet_ShareList.Remove(changeEgg);
            }

			GlobalModule.Instance.SendMessageTo("Panel_Share", "ClearEgg", null);
			GlobalModule.Instance.SendMessageTo("Panel_Share", "ResUngetList", null);
        }
    }

	/// <summary>
	/// On result 1 builds a share link by appending the returned egg_index to a fixed page address
	/// and sends it to Panel_Share_Pop. Other results do nothing.
	/// </summary>
	private void ShareEggSuccess(Hashtable retHash)
	{
        int retCode = (int)((double)retHash["res_code"]);
		
        if (retCode == 1)
        {
			string eggIndex = (string)retHash["egg_index"];


			string url = "http://game-server.example/MonsterCraftQQ/share_monster.php?egg_index=" + eggIndex;

			GlobalModule.Instance.SendMessageTo("Panel_Share_Pop", "ShareEnd", url);
		}
	}

    private void ResMailList(Hashtable retTable)
    {
        Debug.Log(retTable["item_list"]);
        // item_list is itself a JSON string inside the reply, so it is decoded a second time into
        // an ArrayList of Hashtables.
        ArrayList retList = (ArrayList)MiniJSON.jsonDecode(retTable["item_list"] as string);

        // The list is emptied before the decode result is checked, so a null or missing item_list
        // leaves an empty mailbox, and the panel is still told to redraw.
        GameDataCenter.Instance.mNet_MailList.Clear();

        if (retList != null)
        {
            for (int i = 0; i < retList.Count; i++)
            {
                GameDataCenter.Instance.mNet_MailList.Add((Hashtable)retList[i]);
            }
        }

		GlobalModule.Instance.SendMessageTo("Panel_Mail", "ResMailList", null);
    }

    private void ResUseMailItem(Hashtable retHash)
    {
        string itemID = (string)retHash["item_id"];
        Hashtable removeMail = null;
        for (int i = 0; i < GameDataCenter.Instance.mNet_MailList.Count; i++)
        {
            if (itemID == (string)GameDataCenter.Instance.mNet_MailList[i]["item_id"])
            {
                removeMail = GameDataCenter.Instance.mNet_MailList[i];
                break;
            }
        }

        // When no mail has the returned item_id, nothing is sent and the list and panel stay as
        // they were.
        if (removeMail != null)
        {
			GlobalModule.Instance.SendMessageTo("GameMain", "ResUseMailItem", removeMail);
            GameDataCenter.Instance.mNet_MailList.Remove(removeMail);
			GlobalModule.Instance.SendMessageTo("Panel_Mail", "ResMailList", null);
        }
    }

    private void ResUngetList(Hashtable retHash)
    {
        ArrayList retList = (ArrayList)MiniJSON.jsonDecode(retHash["egg_list"] as string);

        // Unlike ResMailList, a null decode keeps the current share list and sends no redraw.
        if (retList != null)
        {
            GameDataCenter.Instance.mNet_ShareList.Clear();

            for (int i = 0; i < retList.Count; i++)
            {
                GameDataCenter.Instance.mNet_ShareList.Add((Hashtable)retList[i]);
            }

            GlobalModule.Instance.SendMessageTo("Panel_Share", "ResUngetList", null);
        }
    }
}
