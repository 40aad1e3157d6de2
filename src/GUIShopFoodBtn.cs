/*
 * Shows one food item's owned count and price, read once in Start, and forwards clicks to the
 * shop's food info view.
 */
using UnityEngine;

public class GUIShopFoodBtn : MonoBehaviour {

    public int mFoodID;
    public UILabel Label_Count;
    public UILabel Label_Money;

    public GUIPanelShop Panel_Shop;

	// Use this for initialization
	void Start () {
        UpdateUI();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void UpdateUI()
    {
      
        Label_Count.text = GameDataCenter.Instance.GetFoodCount(mFoodID).ToString();
        // Price key example: mFoodID 3 looks up "Food_3".
        Label_Money.text = TableManager.GetPrice("Food_" + mFoodID.ToString()).ToString();
    }

    void OnClick()
    {
        Panel_Shop.ShowFoodInfo(mFoodID);        
    }


}
