/*
 * Detail panel for one scene theme, opened from a scene button. OpenPanel records whether the
 * scene is owned and what it costs, and the single action button either buys the scene or switches
 * to it. After either action it asks Panel_Scene to refresh, so the buttons' status labels follow.
 * Buying with too little money shows a prompt whose OK closes this panel and opens the gold panel.
 */
using UnityEngine;

public class GUIPanelSceneInfo : MonoBehaviour 
{
	public int mThemeID;
	public UISprite Sprite_Icon;
	public UILabel Label_Info;
	public UILabel Label_Money;
    public UILabel Label_Btn_Text;
	public CTheme mTheme;
    public int mOpenType = 0;//1 已开启 0 未开启
    int mPrice;
    bool mIsInit;
    public GUIPanelScene Panel_Scene;
    public void OpenPanel(int sceneID)
    {
		gameObject.SetActive(true);
     
        mThemeID = sceneID;
        mTheme = TableManager.GetThemeInfo(mThemeID);
        if (GameDataCenter.Instance.GetSceneOpen(mThemeID) != 0)
        {
            Debug.Log("type -- 1");
            mOpenType = 1;
        }
        else
        {
            Debug.Log("type -- 0");
            mOpenType = 0;
        }
        mPrice = TableManager.GetPrice("Scene_" + mThemeID.ToString());
        UpdateUI();

    }

    void ClosePanel()
    {
       gameObject.SetActive(false);
    }
    void OnEnable()
    { 
    }
	// Use this for initialization
	void Start () 
	{

	}
    void Init()
    { 
        // mIsInit is never reset, so this runs on the first Update only; later openings rely on
        // OpenPanel calling UpdateUI.
        if(mIsInit)
            return;
        mIsInit = true;

        UpdateUI();
    }
	
	// Update is called once per frame
	void Update () 
	{
        Init();
	}

    void UpdateUI()
    {
        Sprite_Icon.spriteName = "Thumbnail_" + mThemeID.ToString();
        Label_Money.text = mPrice.ToString();
        // Table text stores line breaks as the two characters backslash and n, and they are turned
        // into real newlines here.
        Label_Info.text = mTheme.mThemeInfo.Replace("\\n","\n");
        if (mOpenType == 0)
        {
            Label_Btn_Text.text = OStringTable.GetString("UI_Panel_Buy_Btn");
        }
        else if (mOpenType == 1)
        {
            Label_Btn_Text.text = OStringTable.GetString("UI_Panel_Use_Btn");
        }
    }

    void MBNeedMoney(string btn)
    {
        // The handler unsubscribes first, so it runs for a single message box. The button is
        // identified by comparing its text with the localized OK string.
        MessageBox.mClickedEvent -= MBNeedMoney;
        if (btn == OStringTable.GetString("Tips_OK"))
        {
            ClosePanel();
            GameMainManager.Instance.ShowGoldPanel();
        }
    }

    void OnBuy()
    {
        if (mOpenType == 0)
        {
            // AddMoney gets the negated price, and its result picks the branch. On true the scene
            // is marked open and the button text switches to use. On false only the money prompt
            // is shown.
            if (GameDataCenter.Instance.AddMoney(-mPrice))
            {
                mOpenType = 1;
                GameDataCenter.Instance.SetSceneOpen(mThemeID);
                //统计 购买的场景
                PlatformManager.UMengEvent("Buy_Scene", mThemeID.ToString());
                UpdateUI();
            }
            else
            {
                MessageBox.mClickedEvent += MBNeedMoney;
                GlobalModule.Instance.ShowMessageBox(OStringTable.GetString("Tips_Title_Tips"), OStringTable.GetString("Tips_NeedMoney"), OStringTable.GetString("Tips_OK"), OStringTable.GetString("Tips_Cancel"));
            }

        }
        else
        {
            //统计使用的场景
            PlatformManager.UMengEvent("Use_Scene", mThemeID.ToString());
            GameDataCenter.Instance.mTheme = mThemeID;
            GameMainManager.Instance.SetThemeBG(mThemeID);
            ClosePanel();
        }
        Panel_Scene.RefreshPage();
    }
}
