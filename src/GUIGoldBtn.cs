/*
 * Shows one coin pack's price and coin amount, and starts that pack's purchase when clicked. Start
 * picks the price and amount tables by platform, and any platform other than iPhone or Android
 * uses the iOS tables.
 */
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;


public class GUIGoldBtn : MonoBehaviour {
	public UILabel Label_Money_Icon;
	public UILabel Label_Money;
	public UILabel Label_Gold;

	int[] Money;
	int[] Gold;


	public int mGoldID = 1;

	int[] IOS_Money = new int[]{6,12,18,25};
	int[] IOS_Gold  = new int[]{10000,25000,45000,70000};
	int[] Android_Money = new int[]{2,5,10,15};
	int[] Android_Gold  = new int[]{3000,10000,25000,40000};

	// Use this for initialization
	void Start () {
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Money = IOS_Money;
			Gold = IOS_Gold;
		}
		else if(Application.platform == RuntimePlatform.Android)
		{
			Money = Android_Money;
			Gold = Android_Gold;
		}else{
			Money = IOS_Money;
			Gold = IOS_Gold;
		}
		// mGoldID is one-based, so 2 on Android reads slot 1 and shows price 5 and amount 10000; a
		// value outside 1 to 4 throws.
		Label_Gold.text = Gold[mGoldID - 1].ToString();
		Label_Money.text = Money[mGoldID - 1].ToString();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnClick()
	{
		GlobalModule.Instance.ShowTopMask();
		IAPManager.BuyCoin(mGoldID);
	}
}
