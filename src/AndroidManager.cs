/*
 * Forwards sharing, login, analytics-event and purchase requests to static methods of one Java
 * activity class through a single lazily created AndroidJavaClass handle. Every public method
 * checks the runtime platform first, so elsewhere the calls do nothing and the Java class is never
 * looked up.
 */
using UnityEngine;
using UnityEngine.UI;

public class AndroidManager
{
	/// <summary>
	/// Null until the JC getter first runs, then reused by every call in this class.
	/// </summary>
	private static AndroidJavaClass mJC;

	private static AndroidJavaClass JC
	{
		get
		{
			// Created only on first access, which happens only inside an Android branch, so other
			// platforms never touch the Java class.
			if (mJC == null)
			{
				mJC = new AndroidJavaClass("com.lorrofen.MonsterCraft.MonsterCraftActivity");
			}
			return mJC;
		}
	}

	//分享图文
	public static void ShareToWechat(string copyLink, string imagePath)
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			// The method name string and argument order, link then image path, must match the Java
			// static method or CallStatic cannot resolve it.
			JC.CallStatic("OnShareToWechat", copyLink, imagePath);
		}
	}

	//朋友圈分享
	public static void ShareToWechatFriend(string copyLink, string imagePath)
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			JC.CallStatic("OnShareToWechatFriend", copyLink, imagePath);
		}
	}

	//微博分享
	public static void ShareToWeibo(string copyLink, string imagePath)
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			JC.CallStatic("OnShareToWeibo", copyLink, imagePath);
		}
	}

	//初始化分享
	public static void InitShare()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
		}
	}

	//登录
	public static void Login()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			Debug.Log("Login...................");
			JC.CallStatic("OnLogin");
		}
	}

	//友盟事件
	public static void UMengEvent(string eventName, string eventValue)
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			JC.CallStatic("UMengEvent", eventName, eventValue);
		}
	}

	public static void IAPBuyItem(string itemName)
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			JC.CallStatic("BuyItem", itemName);
		}
	}
}
