/*
 * Help popup with a topic menu and a detail view. Menu button names carry a one-based topic number
 * that selects the page and its title. Closing from a page returns to the menu, and closing from
 * the menu hides the popup.
 */
using UnityEngine;

public class GUIPanelHelpPop : MonoBehaviour {
	public GameObject Panel_Menu;
	public GameObject Panel_Help;

	public GameObject[] Panel_Help_List;

	public UILabel Label_Title;

	public GameObject Last_Help;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void ShowPanel()
	{
		gameObject.SetActive(true);
	}

	public void ClosePanel()
	{
		if(Panel_Menu.activeSelf)
		{
			gameObject.SetActive(false);
		}else
		{
			ShowMenu();
		}
	}

	public void ShowHelp(int helpID)
	{
		Panel_Menu.SetActive(false);
		Panel_Help.SetActive(true);
		Last_Help = Panel_Help_List[helpID -1];
		Last_Help.SetActive(true);
		Label_Title.text = OStringTable.GetString("Help_Pop_Title_" + helpID.ToString());
	}

	public void ShowMenu()
	{
		Last_Help.SetActive(false);
		Panel_Help.SetActive(false);
		Panel_Menu.SetActive(true);
	}

	public void OnMenuClick(GameObject btn)
	{
		// A button named Btn_3 opens page index 2; the name needs an integer right after its first
		// underscore.
		ShowHelp((int.Parse(btn.name.Split('_')[1])));
	}
}
