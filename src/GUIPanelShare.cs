/*
 * A two-tab egg list. Tab 1 builds rows from the local live eggs. Tab 2 clears the list and
 * requests the share list from the network, and the reply arrives in ResUngetList. Rows are
 * destroyed and rebuilt on every switch, and mCanEggIncubation is false from ShowPanel until
 * ClosePanel sets it back to true.
 */
using UnityEngine;
using System.Collections.Generic;
public class GUIPanelShare : MonoBehaviour 
{
    public Transform[] Panel_Panels;
    public int mShowingType = 1;
    public UIWidget[] mTagWiget;

    public Vector3 mStartPosition;
    public Vector4 mStartClip;

	public Transform Panel_EggList;

	List<GameObject> mEggList = new List<GameObject>();
    List<OEgg> mLiveEgg = new List<OEgg>();

	// Use this for initialization
	void Start () 
	{
        mStartClip = new Vector4(0, 0, 453, 475);
        mStartPosition = new Vector3(0, 0, -800);
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
    void OnEnable()
    {
        InitShow();
    }
    void InitShow()
    {
        if (mShowingType == 1)
        {
            ShowType1();
        }
        else if(mShowingType == 2)
        {
            ShowType2();
        }
    }

    void ResetPosition()
    {
        Panel_EggList.GetComponent<UIScrollView>().ResetPosition();
		Debug.Log("ResetPosition");
    }
    void ShowType(int showType)
    {
        mShowingType = showType;
        InitShow();
        
        
    }
    void OnTabLive()
    {
        // Tapping the tab that is already shown returns early, so the list is not rebuilt.
        if (mShowingType == 1)
        {
            return;
        }
        ShowType(1);
        ResetPosition();
		Debug.Log("....");
    }
    void OnTabShare()
    {
		if(mShowingType == 2)
		{
			return;
		}
        ResetPosition();
        ShowType(2);
       
    }
    
    void ShowType1()
    {
		ClearEgg();
        mLiveEgg.Clear();
        foreach (OEgg item in GameDataCenter.Instance.mSceneEggList)
        {
            if (!item.mPropertyString.Contains("_Bag_") && !item.mPropertyString.Contains("_Game_"))
            {
                mLiveEgg.Add(item);
            }

        }
		CreateEggList();
    }

    void CreateEggList()
    { 
		for(int i = 0; i< mLiveEgg.Count; i++)
		{
			GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GUI/GUI_Scene_Egg"));
			go.transform.parent = Panel_EggList;
			go.transform.localScale =Vector3.one;
			go.transform.localPosition = new Vector3(0,210-100*i,-5);
			go.GetComponent<GUIPanelSceneEgg>().SetEgg(mLiveEgg[i]);
			mEggList.Add(go);
		}
    }
    void ShowType2()
    {
        ClearEgg();
        // Nothing is built here; the rows appear only when the request's reply calls ResUngetList.
        GlobalModule.Instance.mNet.RequestUngetList();
    }
    void ClearEgg()
    {
        // Iterates a copy of the list and skips entries that Unity already reports as destroyed,
        // then empties the list.
        GameObject[] toClear = mEggList.ToArray();
        foreach (GameObject item in toClear)
        {
            if (item)
            {
                GameObject.Destroy(item);
            }
        }
        mEggList.Clear();
    }
    public void ShowPanel()
    {
        GameDataCenter.Instance.mCanEggIncubation = false;
        gameObject.SetActive(true);
    }
    public void ClosePanel()
    {
		ClearEgg();
        GameDataCenter.Instance.mCanEggIncubation = true;
        gameObject.SetActive(false);
    }

	public void OnBtnRefresh()
	{
		ClearEgg();
		InitShow();
	
	}
	public void ResUngetList()
	{
        // A reply that arrives after the user has switched back to tab 1 is dropped, so the live
        // list is not overwritten.
        if (mShowingType == 1)
        {
            return;
        }
		ClearEgg();	

        Debug.Log("share.....................");
        for (int i = 0; i < GameDataCenter.Instance.mNet_ShareList.Count; i++)
        {
			// Each shared entry is a table from mNet_ShareList, bound with SetTable before the
			// row's Start runs. These rows sit at z = -10 rather than the -5 used for live eggs.
			GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GUI/GUI_Share_Egg"));
			go.transform.parent = Panel_EggList;
			go.transform.localScale =Vector3.one;
			go.transform.localPosition = new Vector3(0,210-100*i,-10);
            go.GetComponent<GUIPanelShareEgg>().SetTable(GameDataCenter.Instance.mNet_ShareList[i]);
			mEggList.Add(go);
        }
	}
}
