/*
 * Pages through 14 scene buttons six at a time. ShowPage activates and fills the buttons for the
 * current page and hides the rest. The left and right handlers wrap around between the first and
 * last page.
 */
using UnityEngine;




public class GUIPanelScene : MonoBehaviour 
{
    public GUIPanelSceneBtn[] Scene_Btns;
    public UILabel Label_Page;
	
	public int mCurrentPage = 1;

    int MaxSceneCount = 14;

    public int MaxPage
    {
        get
        {
			// Ceiling division of the scene count by six: (14 - 1) / 6 + 1 = 3 pages.
			int page = (MaxSceneCount - 1) / 6 + 1;
			return page;
        }
    }
    // Use this for initialization
    void Start () 
	{
    }
	
	// Update is called once per frame
	void Update () 
	{
	}
    void OnEnable()
    {
        ShowPage(mCurrentPage);
    }

    public void RefreshPage()
    {
        ShowPage(mCurrentPage);
    }

    void ShowPage(int page)
    { 
        // The range comes from mCurrentPage, and every caller passes that same value. On page 3,
        // start = 13 and end = min(18, 14) = 14, so two buttons show and the rest are hidden.
        // Scene_Btns must hold at least six entries.
        int start = (mCurrentPage - 1) * 6 + 1;
        int end = Mathf.Min((mCurrentPage-1) * 6 + 6, MaxSceneCount);
	
        int length = end - start + 1;
        for (int i = 0; i < length; i++)
        {
            Scene_Btns[i].gameObject.SetActive(true);
            Scene_Btns[i].SetData(start +i);
        }
        for (int i = length; i < Scene_Btns.Length; i++)
        {
            Scene_Btns[i].gameObject.SetActive(false);
        }
        UpdateUI();
    }
    void UpdateUI()
    {
        Label_Page.text = mCurrentPage.ToString() + "/" + MaxPage.ToString();
    }

    void OnBtnLeft()
    {
        mCurrentPage--;
        if (mCurrentPage <= 0)
            mCurrentPage = MaxPage;
        ShowPage(mCurrentPage);
    }
    void OnBtnRight()
    {
        mCurrentPage++;
        if (mCurrentPage > MaxPage)
            mCurrentPage =1;
        ShowPage(mCurrentPage);
    }
}
