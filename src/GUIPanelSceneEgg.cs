using UnityEngine;

/// <summary>
/// One row in the egg list. It shows the hatch countdown, generation and mother monster.
/// </summary>
public class GUIPanelSceneEgg : MonoBehaviour 
{
    public OEgg mEgg;
    public UISprite Spr_Egg;
    public UISprite Spr_Egg_Mother;
    public UILabel Label_Generation;
    public UILabel Label_Info;

    public CEgg mEggData;
	
	// Use this for initialization
    public void SetEgg(OEgg egg)
    {
        mEgg = egg;
        mEggData = TableManager.GetEggData(mEgg.mEggID);
        UpdateUI();
        
    }

	void Start () 
	{
		UpdateUI();
        // The label refreshes every second, because mNutrition changes elsewhere while the row is
        // visible.
        InvokeRepeating("UpdateLabelInfo",0,1);
	}
    void UpdateUI()
    {
        Spr_Egg.alpha = 1;
        Spr_Egg_Mother.alpha = 1;
        // The remaining hatch time is mBreakTime minus mNutrition, in seconds. Here it can go
        // negative. UpdateLabelInfo swaps in the "about to hatch" text once it reaches zero or
        // below.
        Label_Info.text = "孵化时间:" + (mEggData.mBreakTime - mEgg.mNutrition) + "S";
        Label_Generation.text = mEgg.mGeneration.ToString()+"代";
        Spr_Egg.atlas = GlobalModule.mSpriteAtlas;
        Spr_Egg.spriteName = "Egg_" + mEgg.mEggID;
        Spr_Egg.MakePixelPerfect();
        Spr_Egg.transform.localScale = new Vector3(1.2f, 1.2f, 1);

        Spr_Egg_Mother.atlas = GlobalModule.mSpriteAtlas;
        Spr_Egg_Mother.spriteName = "Sprite_" + mEgg.mMotherID + "_1";
        Spr_Egg_Mother.MakePixelPerfect();
        Spr_Egg_Mother.transform.localScale = new Vector3(0.9f, 0.9f, 1);
    }
	
	void UpdateLabelInfo()
	{
		if(mEggData.mBreakTime - mEgg.mNutrition>0)
		{
			Label_Info.text = "孵化时间:" + (mEggData.mBreakTime - mEgg.mNutrition) + "S";
		}
		else
		{
			Label_Info.text = "即将孵化!";
		}
	}
    /// <summary>
    /// Closes the egg picker and passes this egg to the share popup, which then sends or shares it
    /// depending on the platform chosen earlier.
    /// </summary>
    public void BtnShare()
    {
        GameMainManager.Instance.Panel_SelectEgg.ClosePanel();
        GameMainManager.Instance.Panel_SharePop.SelectEggEnd(mEgg);
       
    }
	// Update is called once per frame
	void Update () 
	{
	}
}
