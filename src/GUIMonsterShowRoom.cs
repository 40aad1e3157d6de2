/*
 * Showroom cell for one monster. SetMonster loads its table data and shows its first sprite frame
 * at 1.5x scale, or a dark translucent silhouette named "???" until its collection entry opens; a
 * click opens the monster's info.
 */
using UnityEngine;

public class GUIMonsterShowRoom : MonoBehaviour {
	public UILabel Label_Name;
	public UISprite Sprite_Icon;

	public int mMonsterID;

	public CMonster mMonster;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetMonster(int monsterID)
	{
		mMonsterID = monsterID;
		mMonster = TableManager.GetMonsterData(monsterID);
		Sprite_Icon.atlas = GUIPanelShowRoom.mSpriteAtlas;
		Sprite_Icon.spriteName = "Sprite_" + monsterID.ToString() + "_1";
		Sprite_Icon.MakePixelPerfect();
		Sprite_Icon.transform.localScale = new Vector3(1.5f,1.5f,1.0f);

		// Any value above zero counts as collected.
		int collectOpen = GameDataCenter.Instance.GetMonsterCollectOpen(mMonsterID);
		if(collectOpen > 0)
		{
			Sprite_Icon.color = Color.white;
			Label_Name.text = mMonster.mName;
		}
		else
		{
			Sprite_Icon.color = new Color(0,0,0,0.7f);
			Label_Name.text = "???";
		}

	}

	void OnClick()
	{
		Debug.Log(mMonsterID);
		GameMainManager.Instance.ShowMonsterInfo(mMonsterID);
	}
}
