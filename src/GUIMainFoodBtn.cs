/*
 * Shows how many of one food the player holds, and on click spends one, feeds it to the game and
 * redraws; the count also refreshes each time the button is enabled.
 */
using UnityEngine;

public class GUIMainFoodBtn : MonoBehaviour {
	public UILabel Label_Count;

	public int mFoodID;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnEnable()
	{
		UpdateUI();
	}

	void UpdateUI()
	{
		Label_Count.text = "X" + GameDataCenter.Instance.GetFoodCount(mFoodID).ToString();
	}

	void OnClick()
	{
		if(GameDataCenter.Instance.AddFoodCount(mFoodID,-1))
		{
			UMengManager.UMengEvent(EUMengEvent.Use_Item,mFoodID.ToString());
			GameMainManager.Instance.OnUseFood(mFoodID);
			UpdateUI();
		}
	}
}
