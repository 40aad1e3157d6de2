/*
 * Mailbox panel that lists the mail cached in GameDataCenter. Enabling it shows the player ID and
 * redraws from the cache. The refresh button clears the view and requests the list from the
 * server; the matching reply replaces the cache and redraws. Row objects are pooled: rows are
 * reused or hidden, and new ones are created only when the list grows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GUIPanelMail : MonoBehaviour {
	public GameMainManager mManager;
	public UILabel Label_ID;
	public Transform Panel_MailList;

	public int mID_MailList;

	public List<GameObject> mItemList = new List<GameObject>();

	public UILabel Label_Empty;

	/// <summary>
	/// Set when a reply brings more mail than before; the next redraw that creates rows plays the
	/// refresh sound once and clears the flag.
	/// </summary>
	bool mCanPlaySound = false;

	public void ShowPanel()
	{
		gameObject.SetActive(true);
	}

	public void ClosePanel()
	{
		gameObject.SetActive(false);
	}

	// Use this for initialization
	void Start () {

	}
	
	void Update () {
	
	}

	void OnEnable()
	{
		UpdateUI();
		RefreshMail();
	}

	void ClearMail()
	{
		foreach(var go in mItemList)
		{
			go.SetActive(false);
		}
		// While loading, every row is hidden and the empty label shows the loading text until the
		// reply arrives.
		Panel_MailList.GetComponent<UIScrollView>().ResetPosition();
		Label_Empty.alpha = 1.0f;
		Label_Empty.text = OStringTable.GetString("UI_Mail_Loading");

		Panel_MailList.GetComponent<UIScrollView>().ResetPosition();
	}

	public void RefreshMail()
	{
		int lenNew = GameDataCenter.Instance.mNet_MailList.Count;
		int lenOld = mItemList.Count;
		if(lenNew > lenOld)
		{
			//show old one
			for(int i = 0 ; i < lenOld ; i++)
			{
				mItemList[i].SetActive(true);
				mItemList[i].GetComponent<GUIPanelMailItem>().SetItemInfo(GameDataCenter.Instance.mNet_MailList[i]);
			}
			//create new one
			for(int i = lenOld ; i < lenNew ; i++)
			{
				GameObject newItem = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GUI/GUI_Mail_Item"));
				newItem.transform.parent = Panel_MailList;
				newItem.transform.localScale = Vector3.one;
				// Rows stack 100 units apart starting at y 210, so row 0 sits at 210 and row 3 at
				// -90.
				newItem.transform.localPosition = new Vector3(0,210 - 100 * i,-5);
				newItem.GetComponent<GUIPanelMailItem>().SetItemInfo(GameDataCenter.Instance.mNet_MailList[i]);
				mItemList.Add(newItem);
			}
			if(mCanPlaySound)
			{
				mCanPlaySound = false;
				OOAudioPlayer.Instance.PlaySound("Sound_Click_RefreshMail");
			}

		}else //lenNew <= lenOld
		{
			//show old one
			for(int i = 0 ; i < lenNew ; i++)
			{
				mItemList[i].SetActive(true);
				mItemList[i].GetComponent<GUIPanelMailItem>().SetItemInfo(GameDataCenter.Instance.mNet_MailList[i]);
			}
			//hide the rest
			for(int i = lenNew ; i < lenOld ; i++)
			{
				// Surplus rows stay in the pool, hidden, for later reuse.
				mItemList[i].SetActive(false);
			}
		}

		if(lenNew > 0)
		{
			Label_Empty.alpha = 0;
		}else
		{
			Label_Empty.alpha = 1.0f;
			Label_Empty.text = OStringTable.GetString("UI_Mail_Empty");
		}
	}

	void OnBtnRefresh()
	{
		ClearMail();
		mID_MailList = OOWWW.Instance.RequestMailList();
	}

	void OOWWWRet(Hashtable retTable)
	{
		int retID = (int)retTable["post_index"];
		// Only the reply whose post index matches the latest mail request is handled.
		if(retID == mID_MailList)   //post->return
		{
			Debug.Log((string)retTable["ret_string"]);
			Hashtable decode = (Hashtable)MiniJSON.jsonDecode((string)retTable["ret_string"]);
			
			if(decode["res_code"].ToString() == "1") //mail back success
			{
				ArrayList itemList = (ArrayList)decode["item_list"];
				int oldCount = GameDataCenter.Instance.mNet_MailList.Count;
				// The cache is cleared before refilling, so a success reply with no item list
				// leaves the mailbox empty.
				GameDataCenter.Instance.mNet_MailList.Clear();
				if(itemList != null)
				{
					if(itemList.Count > oldCount)
					{
						mCanPlaySound = true;	
					}		
					for(int i = 0 ; i < itemList.Count ; i++)
					{
						GameDataCenter.Instance.mNet_MailList.Add((Hashtable)itemList[i]);
					}
				}
				RefreshMail();
			}
		}
	}
	void UpdateUI()
	{
		Label_ID.text = "ID:" + GameDataCenter.Instance.mQQName;
	}

}
