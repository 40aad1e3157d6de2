/*
 * Shows one monster's detail card. OpenPanel loads the monster's table row and whether it has been
 * collected, then UpdateUI fills the icon and labels and rebuilds a row of thumbnails under
 * Group_Environment. An uncollected monster is drawn as a dark, semi-transparent silhouette with
 * "?" labels. The thumbnail row holds the themes whose environment tags match the monster's,
 * followed by the sprites named in its "Sprite" condition. mMonster and mIsOpen are set only by
 * OpenPanel, so OpenPanel must run before UpdateUI.
 */
using UnityEngine;
using System.Collections.Generic;
public class GUIPanelMonsterInfo : MonoBehaviour 
{
	public UISprite Sprite_Icon;
	public UILabel Label_Name;
	public UILabel Label_Type;
	public UILabel Label_Level;
    public int mMonsterID;
    public Transform Group_Environment;
    CMonster mMonster;
	
	bool mIsOpen;
	public UILabel Label_Collect;
    public UILabel Label_Price;
    public UILabel Label_NeedLevel;

    public GameObject Prefab_Environment;
    public GameObject Prefab_Sprite;
    public void OpenPanel(int monsterID)
    {
        gameObject.SetActive(true); 

        mMonsterID = monsterID;
        mMonster = TableManager.GetMonsterData(monsterID);
        // Any count above zero from GetMonsterCollectOpen counts as collected; zero or less keeps
        // the panel in locked mode.
        if (GameDataCenter.Instance.GetMonsterCollectOpen(monsterID) > 0)
        {
            mIsOpen = true;
        }
        else
        {
            mIsOpen = false;
        }
        UpdateUI();

    }
    public void ClosePanel()
    {
        gameObject.SetActive(false);
    }

	public void UpdateUI()
	{
		Sprite_Icon.spriteName = "Sprite_" + mMonsterID.ToString() + "_1";
        Sprite_Icon.MakePixelPerfect();
        Sprite_Icon.transform.localScale = new Vector3(1.5f, 1.5f, 1);
        Label_Level.text = mMonster.mShowLevel.ToString();
        
		if(!mIsOpen)
        {
            Sprite_Icon.color = Color.black;
            Sprite_Icon.alpha = 0.7f;
            Label_Name.text = "?";
            Label_Type.text = "?";
            Label_Collect.text = "?";
            Label_Price.text = "?";
		}
        else
        {
            Sprite_Icon.color = Color.white;
            Label_Name.text = mMonster.mName;
            Label_Type.text = mMonster.mTypeString;
            Label_Collect.text = GameDataCenter.Instance.GetMonsterCollectCount(mMonsterID).ToString();
            Label_Price.text = mMonster.mPrice.ToString();
        }
        SetEnvironment();

        // The required-level label turns red only when the player's level is below the monster's
        // mShowLevel; an equal level shows white.
        if (GameDataCenter.Instance.mLevel >= mMonster.mShowLevel)
        {
            Label_NeedLevel.color = Color.white;
        }
        else
        {
            Label_NeedLevel.color = Color.red;
        }
	}

    void ClearEnvironment()
    {
        // Unity defers Destroy to the end of the frame, so removing children while iterating the
        // transform does not disturb the loop, but the old children still exist until then.
        foreach (Transform child in Group_Environment)
        {
            Destroy(child.gameObject);
        }
    }
    int[] GetEnvironments()
    {
        List<int> list = new List<int>();
        // A theme is listed when its mThemeEnvironment contains the environment tag wrapped in
        // underscores, so tag "3" matches "_1_3_" but not "_13_". The !list.Contains check keeps a
        // theme that matches several tags from appearing twice. Order follows the monster's tags,
        // then the dictionary's key order.
        if (mMonster.mEnvironment != string.Empty)
        {
            foreach (string item in mMonster.mEnvironmentList)
            {
                foreach (int themeID in TableManager.mThemeDic.Keys)
                {
                    if (TableManager.GetThemeInfo(themeID).mThemeEnvironment.Contains("_" + item + "_") && !list.Contains(themeID))
                    {
                        list.Add(themeID);
                    }
                }
            }
        }

        return list.ToArray();
    }
    int[] GetSprites()
    {
        List<int> list = new List<int>();
        if (mMonster.mConditionsHash.ContainsKey("Sprite"))
        {
            // The condition is an '&'-separated list, and each part starts with a sprite ID before
            // the first '_': "12_2&7_1" gives [12, 7]. int.Parse throws if that leading piece is
            // not a number.
            string sprite = (string)mMonster.mConditionsHash["Sprite"];
            string[] split = sprite.Split('&');
            foreach (string item in split)
            {
                 string[] arr = item.Split('_');
                 list.Add(int.Parse(arr[0]));
            }
        }
        return list.ToArray();
    }
    void SetEnvironment()
    {
        ClearEnvironment();
        int[] envirs = GetEnvironments();
        int[] sprites = GetSprites();
        // Environment thumbnails take slots 0..n-1 and sprite thumbnails continue from slot n.
        // With two themes and one sprite, the sprite lands in slot 2 at x = -155 + 2*65 = -25.
        for (int i = 0; i < envirs.Length; i++)
        {
            CreateEnvironment(envirs[i], i);
        }
        for (int i = 0; i < sprites.Length; i++)
        {
            CreateSprite(sprites[i], i + envirs.Length);
        }

    }
    void CreateEnvironment(int id, int x)
    {
        GameObject go = (GameObject)GameObject.Instantiate(Prefab_Environment);
        go.transform.parent = Group_Environment;
        go.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        go.transform.localPosition = new Vector3(-155+x*65, -109, 0);
        go.GetComponent<UISprite>().spriteName = "Thumbnail_"+id;
        go.GetComponent<UISprite>().alpha = 1;
        go.SetActive(true);
    }
    void CreateSprite(int id, int x)
    {
        // Sprite thumbnails take the lock state of the monster being shown (mIsOpen), not a state
        // of their own, so they match the main icon's silhouette look.
        GameObject go = (GameObject)GameObject.Instantiate(Prefab_Sprite);
        go.transform.parent = Group_Environment;
        go.transform.localPosition = new Vector3(-155 + x * 65, -109, 0);
        go.GetComponent<UISprite>().atlas = GlobalModule.mSpriteAtlas;
        go.GetComponent<UISprite>().spriteName = "Sprite_"+ id+"_1";
        go.GetComponent<UISprite>().MakePixelPerfect();

        if (mIsOpen)
        {
            go.GetComponent<UISprite>().color = Color.white;
        }
        else
        {
            go.GetComponent<UISprite>().color = Color.black;
            go.GetComponent<UISprite>().alpha = 0.7f;
        }
        go.SetActive(true);
    }
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
