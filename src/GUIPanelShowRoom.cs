/*
 * Pages through a table of monsters, nine per page, showing one slot object per row and hiding
 * unused slots. ShowNormal and ShowSpecial pick the table and tab and reset to page 1; NextPage
 * and PreviousPage wrap around. The static atlas property builds an NGUI atlas's sprite list from
 * EasyMotion2D sprite rectangles the first time it is read.
 */
using UnityEngine;
using System.Collections.Generic;
using EasyMotion2D;

public class GUIPanelShowRoom : MonoBehaviour {

    public Transform[] Panel_Panels;

    public UIWidget[] mTagWiget;

    public List<GameObject> mMonsters;

    public int mShowingType = 0;

    public int mShowingPage = 0;
    public int mMaxPage = 0;

    /// <summary>
    /// Cached across instances; once built it is returned without reloading.
    /// </summary>
    static UIAtlas _mSpriteAtlas = null;
    public static UIAtlas mSpriteAtlas
    {
        get
        {
            if (_mSpriteAtlas == null)
            {
                SpriteAtlasAsset atlasAsset = (SpriteAtlasAsset)Resources.Load("EMSpriteAtlas");

                GameObject go = (GameObject)Resources.Load("NGUISpriteAtlas");
                _mSpriteAtlas = go.GetComponent<UIAtlas>();

                List<UISpriteData> list = new List<UISpriteData>();
                // If the EasyMotion2D asset fails to load, the NGUI atlas is returned with its
                // sprite list untouched.
                if (atlasAsset != null)
                {
                    foreach (EasyMotion2D.Sprite sprite in atlasAsset.sprites)
                    {
                        UISpriteData spriteData = new UISpriteData();
                        spriteData.name = sprite.name;
                        // Image rect values are truncated to whole pixels by the int casts.
                        spriteData.x = (int)sprite.imageRect.x;
                        spriteData.y = (int)sprite.imageRect.y;
                        spriteData.width = (int)sprite.imageRect.width;
                        spriteData.height = (int)sprite.imageRect.height;
                        list.Add(spriteData);
                    }
                    _mSpriteAtlas.spriteList = list;
                }
            }
            return _mSpriteAtlas;
        }
    }

    public OOFormArray mSelectionForm;

    void OnEnable()
    {
        // On first activation this runs before Start, with the stored type and page; a type other
        // than 1 or 2 leaves mSelectionForm as it was.
        ShowPageMonsters(mShowingType, mShowingPage);
    }

    public void ShowPanel()
    {
        this.gameObject.SetActive(true);
    }

    public void ClosePanel()
    {
        this.gameObject.SetActive(false);
    }

    public void ShowTag(int tag)
    {
        for (int i = 0; i < mTagWiget.Length; i++)
        {
            if (i == tag * 2 || i == tag * 2 + 1)
            {
                
            }
            else
            {
                // Other tabs get -10 and -9, keeping each pair's odd widget just above its even
                // one; the selected pair goes to 100 and 101.
                if (i % 2 == 0)
                {
                    mTagWiget[i].depth = -10;
                }
                else
                {
                    mTagWiget[i].depth = -9;
                }                
            }
        }
        mTagWiget[tag * 2].depth = 100;
        mTagWiget[tag * 2 + 1].depth = 101;
    }

    void Start()
    {
        TableManager.ReadShowData();
        Debug.Log("........................");
        ShowPageMonsters(1, 1);

    }

    void ShowPageMonsters(int type,int page)
    {
        mShowingPage = page;
        mShowingType = type;
        if (type == 1)
        {
            mSelectionForm = TableManager.mShowNormal;
        }
        else if (type == 2)
        {
            mSelectionForm = TableManager.mShowSpecial;
        }
        if (mSelectionForm != null)
        {
            // Row 0 is skipped; data rows are 1 through mRowCount-1. Example mRowCount 21:
            // tRowCount 20, mMaxPage (19/9)+1 = 3; page 3 gives tBegin 19, tEnd 20, tCount 2, so
            // two slots show.
            int tRowCount = mSelectionForm.mRowCount - 1;
            // With no data rows, (-1/9) truncates to 0, giving one page and tCount 0, so every
            // slot is hidden.
            mMaxPage = ((tRowCount - 1) / 9) + 1;
            int tBegin = (page - 1) * 9 + 1;
            int tEnd = Mathf.Min(tRowCount, (page - 1) * 9 + 9);
            int tCount = tEnd - tBegin + 1;

            for (int i = 0; i < mMonsters.Count; i++)
            {
                if (i + 1 > tCount)
                {
                    mMonsters[i].SetActive(false);
                }
                else
                {
                    mMonsters[i].SetActive(true);
                    // SendMessage calls SetMonster on the slot's components with the integer from
                    // GetInt(0, row) for that slot's row.
                    mMonsters[i].SendMessage("SetMonster", mSelectionForm.GetInt(0, tBegin + i));
                }
            }
            UpdateUI();
        }


    }

    void NextPage()
    {
        if (mSelectionForm != null)
        {
            Debug.Log(mShowingPage.ToString() + "_" + mMaxPage.ToString());
            // Past the last page wraps to page 1; PreviousPage wraps from page 1 to mMaxPage.
            if (mShowingPage < mMaxPage)
            {
                ShowPageMonsters(mShowingType, mShowingPage + 1);
            }
            else
            {
                ShowPageMonsters(mShowingType, 1);
            }
        }
    }

    void PreviousPage()
    {
        if (mSelectionForm != null)
        {
            if (mShowingPage > 1)
            {
                ShowPageMonsters(mShowingType, mShowingPage - 1);
            }
            else
            {
                ShowPageMonsters(mShowingType, mMaxPage);
            }
        }
    }

    void UpdateUI()
    {
        Label_Page.text = mShowingPage.ToString() + "/" + mMaxPage.ToString();
    }

	// Update is called once per frame
	void Update () {
	
	}

    public void ShowNormal()
    {
        ShowTag(0);
        ShowPageMonsters(1,1);
    }

    public void ShowSpecial()
    {
        ShowTag(1);
        ShowPageMonsters(2,1);
    }

    public UILabel Label_Page;
}
