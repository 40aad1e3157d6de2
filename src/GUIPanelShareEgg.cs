/*
 * One row of the shared-egg list, drawing the egg and its mother from a table of string values.
 * Its use action asks for confirmation, then requests that the egg be recycled by its egg_index.
 */
using UnityEngine;
using System.Collections;

public class GUIPanelShareEgg : MonoBehaviour 
{
    public UISprite Spr_Egg;
    public UISprite Spr_Egg_Mother;
    public UILabel Label_Generation;
    public UILabel Label_Info;
    public Hashtable mHashTable;

	// Use this for initialization
    public void SetTable(Hashtable table)
    {
        mHashTable = table;
    }
	void Start () 
	{
		// UpdateUI runs only once, at Start, so SetTable must be called right after instantiation;
		// later table changes are not redrawn.
		UpdateUI();
	}
    void UpdateUI()
    {
        Spr_Egg.alpha = 1;
        Spr_Egg_Mother.alpha = 1;
        // Every key read here is cast to string, so a value of any other type makes the cast
        // throw.
        Label_Info.text = "分享时间:\n" + (string)mHashTable["share_time"];
        Label_Generation.text = (string)mHashTable["egg_generation"] + "代";

        Spr_Egg.atlas = GlobalModule.mSpriteAtlas;
        Spr_Egg.spriteName = "Egg_" + (string)mHashTable["egg_id"];
        Spr_Egg.MakePixelPerfect();
        Spr_Egg.transform.localScale = new Vector3(1.2f, 1.2f, 1);


        Spr_Egg_Mother.atlas = GlobalModule.mSpriteAtlas;
        Spr_Egg_Mother.spriteName = "Sprite_" + (string)mHashTable["monster_id"] + "_1";
        Spr_Egg_Mother.MakePixelPerfect();
        Spr_Egg_Mother.transform.localScale = new Vector3(0.9f, 0.9f, 1);
    }
    void BtnShare()
    {
         Debug.Log("ooooooooooo");
    }

    void UseEggOk(string clickText)
    {
        // Unsubscribes before acting so that only this one message box reaches the handler, and
        // only the "OK" button sends the request.
        MessageBox.mClickedEvent -= UseEggOk;
        if (clickText == "OK")
        {
            GlobalModule.Instance.mNet.RequestRecycleEgg((string)mHashTable["egg_index"]);
        }
    }
    void UseEgg()
    {

        if (GameDataCenter.Instance.CanAddNew())
        {
            MessageBox.mClickedEvent += UseEggOk;
            GlobalModule.Instance.ShowMessageBox("Tips", "Use it??", "OK", "Cancel");
        }
        else
        {
            GlobalModule.Instance.ShowMessageBox("Tips", "...", "OK");
        }
    }

	// Update is called once per frame
	void Update () 
	{
	}
}
