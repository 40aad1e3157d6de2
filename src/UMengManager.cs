/*
 * Passes an EUMengEvent's enum name as the event string to PlatformManager.UMengEvent.
 */
using UnityEngine;
public class UMengManager{
	public static void UMengEvent(EUMengEvent eventName, string eventValue)
	{
		
		PlatformManager.UMengEvent(eventName.ToString(), eventValue);
	}
}
