/*
 * Mini-game selection panel. Each enable counts the collected monsters into the third game's
 * description and sets the lock overlays by player level: game two unlocks at level 10 and game
 * three at 20. Games one and two load their scenes directly, and game three also checks the level
 * and logs an analytics event.
 */
using UnityEngine;

public class GUIPanelMiniGame : MonoBehaviour {
	public int[] mMonsterList;
	public UILabel Label_MiniGame3;

	public UISprite Sprite_Lock_2;
	public UILabel Label_Lock_2;
	public UILabel Label_Lock_3;
	public UISprite Sprite_Lock_3;

	public void OpenPanel()
	{
		gameObject.SetActive(true);
	}

	public void ClosePanel()
	{
		gameObject.SetActive(false);
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnEnable()
	{
		mMonsterList = GameDataCenter.Instance.GetCollectMonsterList();
		Label_MiniGame3.text = string.Format(OStringTable.GetString("UI_Panel_Mini_3_Info"),mMonsterList.Length.ToString());

		if(GameDataCenter.Instance.mLevel >= 10)
		{
			Sprite_Lock_2.alpha = 0;
			Label_Lock_2.alpha = 0;
		}else
		{
			Sprite_Lock_2.alpha = 1.0f;
			Label_Lock_2.alpha = 1.0f;
		}
		if(GameDataCenter.Instance.mLevel >= 20)
		{
			Sprite_Lock_3.alpha = 0;
			Label_Lock_3.alpha = 0;
		}else
		{
			Sprite_Lock_3.alpha = 1.0f;
			Label_Lock_3.alpha = 1.0f;
		}
	}

	public void OnEnterGameOne()
	{
		GlobalModule.Instance.LoadSceneN("MiniGame_1");
	}

	public void OnEnterGameTwo()
	{
		GlobalModule.Instance.LoadSceneN("MiniGame_2");
	}

	public void OnEnterGameThree()
	{
		// Only game three repeats the level check on entry; below level 20 the click does nothing.
		if(GameDataCenter.Instance.mLevel >= 20)
		{
			UMengManager.UMengEvent(EUMengEvent.Mini_Game,"3");
			GlobalModule.Instance.LoadSceneN("MiniGame_3");
		}
	}
}
