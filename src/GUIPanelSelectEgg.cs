/*
 * Lists the live eggs available for sharing. On enable it keeps the scene eggs whose property
 * string contains neither "_Bag_" nor "_Game_", then binds them to a pool of egg rows that grows
 * as needed and never shrinks.
 */
using UnityEngine;
using System.Collections.Generic;
public class GUIPanelSelectEgg : MonoBehaviour 
{
    public Transform Panel_EggList;
    List<GameObject> mEggList = new List<GameObject>();
    List<OEgg> mLiveEgg = new List<OEgg>();
    void OnEnable()
    { 
        RefreshSceneEgg();
    }
    void RefreshSceneEgg()
    {
        mLiveEgg.Clear();
        foreach (OEgg item in GameDataCenter.Instance.mSceneEggList)
        {
            if (!item.mPropertyString.Contains("_Bag_") && !item.mPropertyString.Contains("_Game_"))
            {
                mLiveEgg.Add(item);
            }

        }
        RefreshEggList();
    }
    void RefreshEggList()
    {
        int count = mLiveEgg.Count;
        int activeCount = mEggList.Count;
        
		// Existing rows are reused in order and rebound to new eggs. Extra eggs get new rows
		// placed 100 units apart from y = 210, so the third is at y = 10. Surplus rows are only
		// deactivated, so each row keeps the position it was created with.
		if(count > activeCount)
		{
			for(int i =0;i< activeCount;i++)
			{
                mEggList[i].SetActive(true);
                mEggList[i].GetComponent<GUIPanelSceneEgg>().SetEgg(mLiveEgg[i]);
			}
			
			for(int i = activeCount;i< count; i++)
			{
				GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GUI/GUI_Scene_Egg"));
				go.transform.parent = Panel_EggList;
				go.transform.localScale =Vector3.one;
				go.transform.localPosition = new Vector3(0,210-100*i,-5);
				go.GetComponent<GUIPanelSceneEgg>().SetEgg(mLiveEgg[i]);
				mEggList.Add(go);
			}
			
		}
		else
		{
            for (int i = 0; i < count; i++)
			{
				mEggList[i].SetActive(true);
                mEggList[i].GetComponent<GUIPanelSceneEgg>().SetEgg(mLiveEgg[i]);
			}
            for (int i = count; i < activeCount; i++)
			{
				mEggList[i].SetActive(false);
			}
		}
    }

    public void ShowPanel()
    {
        gameObject.SetActive(true);
    }
    public void ClosePanel()
    {
        gameObject.SetActive(false);
    }
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
    
    void OnBtnRefresh()
    {
        // The scroll view is moved back to its start before the rows are rebound.
        Panel_EggList.GetComponent<UIScrollView>().ResetPosition();
        RefreshSceneEgg();
    }
}
