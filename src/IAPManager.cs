/*
 * Starts coin purchases and credits coins when a purchase succeeds. BuyCoin maps a pack index from
 * 1 to 4 to a product ID for the current platform and passes it to PlatformManager.IAPBuyItem. The
 * result comes back through the instance methods. OnBuySuccess matches the returned ID against the
 * same constants to add coins and log an event. OnBuyFailed only reports the failure. Both close
 * the top mask and show a message box.
 */
using UnityEngine;
using System.Collections.Generic;

public class IAPManager : MonoBehaviour {
	public const string IOS_10000 = "com.lorrofen.MonsterCraft.Buy_10000";
	public const string IOS_25000 = "com.lorrofen.MonsterCraft.Buy_25000";
	public const string IOS_45000 = "com.lorrofen.MonsterCraft.Buy_45000";
	public const string IOS_70000 = "com.lorrofen.MonsterCraft.Buy_70000";

	private static Dictionary<string, int> da;

	public const string MM_3000 = "YOUR_MM_PAYCODE_01";
	public const string MM_10000 = "YOUR_MM_PAYCODE_02";
	public const string MM_25000 = "YOUR_MM_PAYCODE_03";
	public const string MM_40000 = "YOUR_MM_PAYCODE_04";

	private static Dictionary<string, int> db;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Pack indexes map to different amounts per platform. Index 1 is IOS_10000 on iPhone but
	/// MM_3000 on Android. An index outside 1 to 4 matches no case, so nothing is bought and no
	/// message is shown.
	/// </summary>
	public static void BuyCoin(int buyIndex)
	{
		// Only iPhone and Android reach PlatformManager.IAPBuyItem.
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			switch (buyIndex)
			{
			case 1:
				{
					PlatformManager.IAPBuyItem(IOS_10000);
					break;
				}
				
			case 2:
				{
					PlatformManager.IAPBuyItem(IOS_25000);
					break;
				}
				
			case 3:
				{
					PlatformManager.IAPBuyItem(IOS_45000);
					break;
				}
				
			case 4:
				{
					PlatformManager.IAPBuyItem(IOS_70000);
					break;
				}
			}
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			switch (buyIndex)
			{
			case 1:
				{
					PlatformManager.IAPBuyItem(MM_3000);
					break;
				}
				
			case 2:
				{
					PlatformManager.IAPBuyItem(MM_10000);
					break;
				}
				
			case 3:
				{
					PlatformManager.IAPBuyItem(MM_25000);
					break;
				}
				
			case 4:
				{
					PlatformManager.IAPBuyItem(MM_40000);
					break;
				}
			}
		}
		else
		{

            // On any other platform the purchase fails at once: the mask is hidden and the failure
            // box is shown without calling the platform.
            GlobalModule.Instance.HideTopMask();
    		GlobalModule.Instance.ShowMessageBox(OStringTable.GetString("Tips_Title_Tips"), OStringTable.GetString("Tips_BuyFailed"), OStringTable.GetString("Tips_OK"));

		}
	}
	
    /// <summary>
    /// itemInfo must equal one of the ID constants exactly. An Android ID that arrives while
    /// running on iPhone, or any unknown string, adds no coins.
    /// </summary>
    public void OnBuySuccess(string itemInfo)
    {
		int addedCoin = 0;
		// On iPhone the amount comes from addedCoin. For example, IOS_45000 sets addedCoin to
		// 45000, passes it to AddMoney, and logs a Buy_Coin event.
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			switch (itemInfo)
			{
			case IOS_10000:
				{	
					addedCoin = 10000;
					GameDataCenter.Instance.AddMoney(addedCoin);
					
					PlatformManager.UMengEvent("Buy_Coin", "10000金币");
					break;
				}
				
			case IOS_25000:
				{
					addedCoin = 25000;
					GameDataCenter.Instance.AddMoney(addedCoin);
					
					PlatformManager.UMengEvent("Buy_Coin", "25000金币");
					break;
				}
				
			case IOS_45000:
				{
					addedCoin = 45000;
					GameDataCenter.Instance.AddMoney(addedCoin);
					
					PlatformManager.UMengEvent("Buy_Coin", "45000金币");
					break;
				}
				
			case IOS_70000:
				{
					addedCoin = 70000;
					GameDataCenter.Instance.AddMoney(addedCoin);
					
					PlatformManager.UMengEvent("Buy_Coin", "70000金币");
					break;
				}
			}
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			// Android amounts are passed as literals: 3000, 10000, 25000 and 40000 for the four MM
			// codes.
			switch (itemInfo)
			{
			case MM_3000:
				{	
					GameDataCenter.Instance.AddMoney(3000);
					
					PlatformManager.UMengEvent("Buy_Coin", "3000金币");
					break;
				}
				
			case MM_10000:
				{
					GameDataCenter.Instance.AddMoney(10000);
		
					PlatformManager.UMengEvent("Buy_Coin", "10000金币");
					break;
				}
				
			case MM_25000:
				{
					GameDataCenter.Instance.AddMoney(25000);
					
					PlatformManager.UMengEvent("Buy_Coin", "25000金币");
					break;
				}
				
			case MM_40000:
				{
					GameDataCenter.Instance.AddMoney(40000);
					
					PlatformManager.UMengEvent("Buy_Coin", "40000金币");
					break;
				}
			}
		}

        // Runs on every call after the platform branch, so the mask is closed and the success box
        // is shown whether or not itemInfo matched a case.
        GlobalModule.Instance.HideTopMask();
		GlobalModule.Instance.ShowMessageBox(OStringTable.GetString("Tips_Title_Tips"), OStringTable.GetString("Tips_BuySuccess"), OStringTable.GetString("Tips_OK"));
    }

    /// <summary>
    /// Shares the closing steps of OnBuySuccess but uses the Tips_BuyFailed text and changes no
    /// money.
    /// </summary>
    public void OnBuyFailed()
    {
        GlobalModule.Instance.HideTopMask();
		GlobalModule.Instance.ShowMessageBox(OStringTable.GetString("Tips_Title_Tips"), OStringTable.GetString("Tips_BuyFailed"), OStringTable.GetString("Tips_OK"));
    }
}
