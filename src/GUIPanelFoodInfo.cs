/*
 * Info and buy panel for one food. ShowPanel activates it and fills the icon, the owned count, the
 * price and the description from the food ID. Buying deducts the price and adds ten of that food;
 * with too little money it instead asks whether to open the gold panel.
 */
using UnityEngine;
using System;

public class GUIPanelFoodInfo : MonoBehaviour {
	public int mFoodID;
	public GameObject[] Btns;
	public UISprite Sprite_Food;
	public UILabel Label_Count;
	public UILabel Label_Money;
	public UILabel Label_Info;


	public void ShowPanel(int foodID)
	{
		gameObject.SetActive(true);
		mFoodID = foodID;
		UpdateUI();
	}
	
	void ClosePanel()
	{
		gameObject.SetActive(false);
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	void UpdateUI()
	{
		Sprite_Food.spriteName = "Food_food_" + mFoodID.ToString();
		Sprite_Food.MakePixelPerfect();
		Sprite_Food.transform.localScale = Vector3.one;
		Label_Count.text = GameDataCenter.Instance.GetFoodCount(mFoodID).ToString();
		Label_Money.text = TableManager.GetPrice("Food_" + mFoodID.ToString()).ToString();
		// Table strings hold a literal backslash-n, which is turned into a real line break here.
		Label_Info.text = OStringTable.GetString("Food_Info_" + mFoodID.ToString()).Replace("\\n","\n");

		// Only active child buttons are told to refresh, and a button with no UpdateUI method is
		// ignored.
		foreach(GameObject go in Btns)
		{
			if(go.activeSelf == true)
			{
				go.SendMessage("UpdateUI",SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	void MBNeedMoney(string btn)
	{
		// The handler unsubscribes itself first, so each prompt runs it once, whichever button is
		// chosen.
		MessageBox.mClickedEvent -= MBNeedMoney;
		if(btn == OStringTable.GetString("Tips_OK"))
		{
			ClosePanel();
			GameMainManager.Instance.ShowGoldPanel();
		}
	}

	void OnBtnBuy()
	{
		// AddMoney gets the negated price, and its result decides between adding stock and showing
		// the money prompt.
		if(GameDataCenter.Instance.AddMoney(- TableManager.GetPrice("Food_" + mFoodID.ToString())))
		{
			GameDataCenter.Instance.AddFoodCount(mFoodID,10);
			UpdateUI();
			GameMainManager.Instance.UpdateUI();
			PlatformManager.UMengEvent("Buy_Item",mFoodID.ToString());
		}
		else
		{
			MessageBox.mClickedEvent += MBNeedMoney;
			GlobalModule.Instance.ShowMessageBox(OStringTable.GetString("Tips_Title_Tips")
			                                     ,OStringTable.GetString("Tips_NeedMoney")
			                                     ,OStringTable.GetString("Tips_OK")
			                                     ,OStringTable.GetString("Tips_Cancel"));
		}
	}
}
