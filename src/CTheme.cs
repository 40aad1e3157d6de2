/*
 * Data record for one theme: its ID, the underscore-delimited environment text that monster tags
 * are matched against, an unlock level and a hint text.
 */
using UnityEngine;

public class CTheme {
	
	/// <summary>
	/// 主題ID
	/// </summary>
	public int mThemeID;
	
	/// <summary>
    /// 場景變數下 
    /// ex 大橋(12_13_14_15_16_17__Fish_Shark_City_) 旁白
	/// </summary>
	public string mThemeEnvironment;
	
	/// <summary>
	/// 開啟等級
	/// </summary>
	public int mUnlockLevel;

    //這個場景出現的提示
    public string mThemeInfo;
}
