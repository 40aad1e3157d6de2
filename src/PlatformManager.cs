/*
 * Gives game code a platform-neutral entry point: most methods pass their arguments unchanged to
 * the same-named AndroidManager method, and the sharing methods log them first.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlatformManager
{
	/// <summary>
	/// Public and mutable, so any code can replace this value at runtime.
	/// </summary>
	public static string Channel = "MM";

	public static void CopyLink(string copyLink)
	{
	}

	//分享图文
	public static void ShareToWechat(string copyLink, string imagePath)
	{
		// Logged before AndroidManager's platform check, so this line also appears in editor and
		// non-Android runs.
		Debug.Log("ShareToWechat_" + copyLink + "_" + imagePath);
		AndroidManager.ShareToWechat(copyLink, imagePath);
	}

	//朋友圈分享
	public static void ShareToWechatFriend(string copyLink, string imagePath)
	{
		Debug.Log("ShareToWechatFriend_" + copyLink + "_" + imagePath);
		AndroidManager.ShareToWechatFriend(copyLink, imagePath);
	}

	//微博分享
	public static void ShareToWeibo(string copyLink, string imagePath)
	{
		Debug.Log("ShareToWeibo_" + copyLink + "_" + imagePath);
		AndroidManager.ShareToWeibo(copyLink, imagePath);
	}

	//初始化分享
	public static void InitShare()
	{
		Debug.Log("InitShare");
		AndroidManager.InitShare();
	}

	//登录
	public static void Login()
	{
		AndroidManager.Login();
	}

	//IAP
	public static void IAPBuyItem(string item)
	{
		AndroidManager.IAPBuyItem(item);
	}

	//umeng
	public static void UMengEvent(string eventName, string eventValue)
	{
		AndroidManager.UMengEvent(eventName, eventValue);
	}

	public static void ShowAD()
	{
	}
}
