/*
 * Switches a shop window between sub-panels and brings the matching tab forward. SelectPanel is
 * the entry point: it ignores a repeat of the current index, stores the new one, then adjusts tab
 * depths and activates only the sub-panel with that index. ShowFood, ShowScene and ShowGold call
 * it with 0, 1 and 2.
 */
using UnityEngine;

public class GUIPanelShop : MonoBehaviour {

    public Transform[] Panel_Panels;
    public Transform Panel_Shop;

    /// <summary>
    /// Starts at 0, so a first SelectPanel(0) returns early and changes nothing.
    /// </summary>
    public int mSelectTag = 0;

    public UIWidget[] mTagWiget;

    public GUIPanelFoodInfo Panel_Food_Info;

    public void ShowPanel()
    {
        Panel_Shop.gameObject.SetActive(true);
    }

    public void ClosePanel()
    {
        Panel_Shop.gameObject.SetActive(false);
    }

    public void ShowPanel(int tag)
    {
        Panel_Shop.gameObject.SetActive(true);
        for (int i = 0; i < Panel_Panels.Length; i++)
        {
            if (i == tag)
            {
                Panel_Panels[i].gameObject.SetActive(true);
            }
            else
            {
                Panel_Panels[i].gameObject.SetActive(false);
            }            
        }
    }

    public void ShowTag(int tag)
    {
        for (int i = 0; i < mTagWiget.Length; i++)
        {
            // Tabs are widget pairs at tag*2 and tag*2+1; only the even widgets of other tabs drop
            // to depth -5. Example tag 1: widgets 0 and 4 get -5, widget 2 gets 0.
            if (i == tag * 2 || i == tag * 2 + 1 || i % 2 != 0)
            {

            }
            else
            {
                mTagWiget[i].depth = -5;
            }
        }
        mTagWiget[tag * 2].depth = 0;
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SelectPanel(int panel)
    {
        if (mSelectTag == panel)
        {
            return;
        }
        mSelectTag = panel;
        ShowTag(panel);
        ShowPanel(panel);
    }

    public void ShowFood()
    {
        SelectPanel(0);        
    }

    public void ShowScene()
    {
        SelectPanel(1);     
    }

    public void ShowGold()
    {
        SelectPanel(2);     
    }

    public void ShowFoodInfo(int foodID)
    {
        Panel_Food_Info.ShowPanel(foodID);
    }
     
}
