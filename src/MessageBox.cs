/*
 * Modal dialog with one or two buttons: a ShowMessageBox overload fills the labels and lays out
 * the buttons, a click stores that button's label text, and shortly after the box hides itself and
 * raises the static mClickedEvent with that text.
 */
using UnityEngine;

public class MessageBox : MonoBehaviour 
{
	public static event System.Action<string> mClickedEvent;
	
	public UILabel Label_OK_Text;
	public UILabel Label_Cancel_Text;
	public UILabel Label_Title;
	public UILabel Label_Msg;
	
	public GameObject Btn_OK;
	public GameObject Btn_Cancel;
	
	string mClickText = string.Empty;
	
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	public void ShowMessageBox (string title, string msg, string okBtn)
	{
		gameObject.SetActive (true);
		
		Label_Title.text = title;
		Label_Msg.text = msg;
		Label_OK_Text.text = okBtn;
		
		Btn_Cancel.SetActive (false);
		
		// With no cancel button OK is centred; the two-button overload shifts it left to x -100.
		Btn_OK.transform.localPosition = new Vector3 (0, -80, -10);
	}
	
	public void ShowMessageBox (string title, string msg, string okBtn, string cancelBtn)
	{
		gameObject.SetActive (true);
		
		Label_Title.text = title;
		Label_Msg.text = msg;
		Label_OK_Text.text = okBtn;
		Label_Cancel_Text.text = cancelBtn;
		
		Btn_Cancel.SetActive (true);
		
		Btn_OK.transform.localPosition = new Vector3 (-100, -80, -10);
	}
	
	public void OnClickOK ()
	{
		mClickText = Label_OK_Text.text;
		
		Invoke ("HideSelf", 0.01f);
	}
	
	public void OnClickCancel ()
	{
		mClickText = Label_Cancel_Text.text;
		
		Invoke ("HideSelf", 0.01f);
	}
	
	public void HideSelf ()
	{
		gameObject.SetActive (false);
		
		if (mClickedEvent != null) 
		{
			// Listeners can tell which button was pressed only by its label text.
			mClickedEvent (mClickText);
		}
	}
}
