/*
 * One scene thumbnail on the scene page. SetData loads the theme for an index and refreshes the
 * icon, price and status label. The status chosen there decides what a click does.
 */
using UnityEngine;

public class GUIPanelSceneBtn : MonoBehaviour 
{
	public UISprite Sprite_Icon;
	public UILabel Label_Money;
	public UILabel Label_Tips;
	CTheme mTheme;
    public GUIPanelSceneInfo Panel_Info;
    int mState;

    public int mSceneIndex = 1;
    public void SetData(int sceneIndex)
    {
        mSceneIndex = sceneIndex;
        mTheme = TableManager.GetThemeInfo(sceneIndex);
        UpdateUI();
    }
	// Use this for initialization
	void Start () 
	{
        UpdateUI();
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

    /// <summary>
    /// The checks run in order, so the scene in use wins over a bought one, and a bought one skips
    /// the level check. mState is 1 for in use, 2 for bought, 3 for level too low (the label shows
    /// the required level) and 4 for unlocked by level but not bought.
    /// </summary>
    void SetLabelState()
    {
        if (GameDataCenter.Instance.mTheme == mSceneIndex)
        {
            Label_Tips.text = OStringTable.GetString("UI_Panel_Using");
            Label_Tips.alpha = 1;
            Label_Tips.color = Color.blue;
            mState = 1;
        }
		else if(GameDataCenter.Instance.GetSceneOpen(mSceneIndex) != 0)
        {
			Label_Tips.alpha = 0;
            mState = 2;
		}
		else if(GameDataCenter.Instance.mLevel < mTheme.mUnlockLevel)
		{
			Label_Tips.color = Color.red;
			Label_Tips.alpha = 1;
            Label_Tips.text = "Lv"+mTheme.mUnlockLevel .ToString() + OStringTable.GetString("UI_Panel_Unlock");
            mState = 3;
		}
        else
        {
            Label_Tips.alpha = 1;
            Label_Tips.color = Color.green;
            Label_Tips.text = OStringTable.GetString("UI_Panel_UnBuy");
            mState = 4;
        }
    }
    void UpdateUI()
    {
		Sprite_Icon.spriteName = "Thumbnail_"+ mSceneIndex.ToString();
        Label_Money.text =  TableManager.GetPrice("Scene_" + mSceneIndex.ToString()).ToString();
		SetLabelState();
    }

    void OnClick()
    {
		// Bought or buyable scenes open the info panel, and a level-locked one shows a message. A
		// click on the scene in use does nothing.
		if (mState == 2 || mState == 4)
        {
            Panel_Info.OpenPanel(mSceneIndex);
        }
		else if(mState == 3)
		{
			GlobalModule.Instance.ShowMessageBox(OStringTable.GetString("Tips_Title_Tips"),OStringTable.GetString("Tips_NeedLevel"),OStringTable.GetString("Tips_OK"));
		}
    }
}
