/*
 * One mail row. SetItemInfo stores the raw mail record and its item type, then draws from the JSON
 * in item_info: type 1 shows an egg view with the sender, generation, egg sprite and mother
 * sprite, and type 2 shows the sender and a money amount. Using the item sends a request and keeps
 * its index. The matching reply applies the item, removes it from the shared mail list and redraws
 * the mail panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIPanelMailItem : MonoBehaviour {
	
	/// <summary>
	/// Raw mail record; mItemInfo holds its decoded item_info JSON.
	/// </summary>
	public Hashtable mBagItemInfo;
	public Hashtable mItemInfo;
	public int mMailItemType;  //1:sprite  2:money
	
	public UILabel Label_Info;
	
	
	public GameObject Group_Egg_Info;
	public UISprite   Spr_Egg;
	public UISprite   Spr_Egg_Mother;
	public UILabel    Label_Generation;
	
	public GameObject Group_Money_Info;
	public UILabel    Label_Money;
	
	public void SetItemInfo(Hashtable itemInfo)
	{
		mBagItemInfo = itemInfo;
		mMailItemType = int.Parse( mBagItemInfo["item_type"].ToString());
		
		UpdateUI();
	}
	// Use this for initialization
	void Start () {
		UpdateUI();
	}
	
	void UpdateUI()
	{
		if(mMailItemType == 1)  //sprite egg
		{
			Group_Money_Info.SetActive(false);
			Group_Egg_Info.SetActive(true);
			mItemInfo = (Hashtable)MiniJSON.jsonDecode((string)mBagItemInfo["item_info"]);			
			Label_Info.text = OStringTable.GetString("UI_Mail_From")+ "\n" + GameDataCenter.Instance.GetFriendName((string)mItemInfo["player_openid"]) ;
			// Records without a generation key show generation 0.
			if(!mItemInfo.ContainsKey("egg_generation"))
			{
				mItemInfo["egg_generation"] = 0;
			}
			Label_Generation.text = string.Format(OStringTable.GetString("UI_Mail_Dai"),mItemInfo["egg_generation"].ToString());
			Spr_Egg.atlas = GlobalModule.mSpriteAtlas;
			Spr_Egg.spriteName = "Egg_" + (string)mItemInfo["egg_id"];
			Spr_Egg.MakePixelPerfect();
			Spr_Egg.transform.localScale = new Vector3(1.2f,1.2f,1.0f);
			Spr_Egg_Mother.atlas = GlobalModule.mSpriteAtlas;
			Spr_Egg_Mother.spriteName = "Sprite_" + (string)mItemInfo["monster_id"] + "_1";
			Spr_Egg_Mother.MakePixelPerfect();
			Spr_Egg_Mother.transform.localScale = new Vector3(0.9f,0.9f,1.0f);
		}else if(mMailItemType == 2)
		{
			Group_Egg_Info.SetActive(false);
			Group_Money_Info.SetActive(true);
			
			mItemInfo = (Hashtable)MiniJSON.jsonDecode((string)mBagItemInfo["item_info"]);
			Label_Info.text = OStringTable.GetString("UI_Mail_From")+ "\n" + GameDataCenter.Instance.GetFriendName((string)mItemInfo["player_openid"]) ;
			Label_Money.text = "X " + mItemInfo["send_money"].ToString();
		}
		
	}
	
	public void OnBoxClick(string str)
	{
		// The alert handler only unsubscribes itself and logs the pressed button.
		MessageBox.mClickedEvent -= OnBoxClick;
		Debug.Log(str);
	}
	void OOWWWRet(Hashtable retTable)
	{
		int retID = (int)retTable["post_index"];
		if(retID == mID_UseItem)   //post->return
		{
			// The mask is hidden before res_code is checked, so a failed use also releases it.
			GlobalModule.Instance.HideTopMask();
			Hashtable decode = (Hashtable)MiniJSON.jsonDecode((string)retTable["ret_string"]);
			
			if(decode["res_code"].ToString() == "1") //use success
			{
				string itemID = (string)decode["item_id"];
				Hashtable item = null;
				// Finds the cached record whose item_id matches the reply; if none matches, item
				// stays null and is passed on as null.
				for(int i = 0 ; i < GameDataCenter.Instance.mNet_MailList.Count ; i++)
				{
					if(itemID == (string)GameDataCenter.Instance.mNet_MailList[i]["item_id"])
					{
						item = GameDataCenter.Instance.mNet_MailList[i];
						break;
					}
				}
				GameMainManager.Instance.ResUseMailItem(item);
				
				// The record is removed only after the game applies it, and then the mail panel
				// redraws without this row.
				GameDataCenter.Instance.mNet_MailList.Remove(item);
				GameMainManager.Instance.Panel_Mail.RefreshMail();
			}
		}
	}
	int mID_UseItem;

	void BtnUseSelf()
	{
		if(mMailItemType == 1)
		{
			// An egg is refused with an alert, and no request is sent, when there is no room for a
			// new sprite.
			if(!GameDataCenter.Instance.CanAddNew())
			{
				MessageBox.mClickedEvent += OnBoxClick;
				GlobalModule.Instance.ShowMessageBox(OStringTable.GetString("Tips_Title_Tips")
				                                     ,OStringTable.GetString("Tips_SpriteFull")
				                                     ,OStringTable.GetString("Tips_OK"));
				return ;
			}
			
			// The mask stays up until the matching reply hides it.
			GlobalModule.Instance.ShowTopMask();
			mID_UseItem = OOWWW.Instance.RequestUseMailItem((string)mBagItemInfo["item_id"]);
		}else if(mMailItemType == 2)
		{
			GlobalModule.Instance.ShowTopMask();
			mID_UseItem = OOWWW.Instance.RequestUseMailItem((string)mBagItemInfo["item_id"]);
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
}
