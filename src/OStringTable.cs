/*
 * Looks up localized strings in TStringTable. The table is loaded on first use and the language is
 * chosen once at that point: the system language if the table has a column named after it,
 * otherwise Chinese.
 */
using UnityEngine;

public class OStringTable {
	public static SystemLanguage mSetLanguage = SystemLanguage.English;
	private static OOFormArray mStringTable;
	public static void CheckTable()
	{
		if (mStringTable == null)
		{
			mStringTable = OOFormArray.ReadFromResources("OOForm/Table/TStringTable");
			
			if (mStringTable.GetColumn(Application.systemLanguage.ToString()) != -1)
			{
				mSetLanguage = Application.systemLanguage;
			}
			else
			{
				mSetLanguage = SystemLanguage.Chinese;
			}
		}
	}
	
	/// <summary>
	/// Does not load the table itself. Called before any CheckTable, mStringTable is still null.
	/// Passes the language first and the key second to OOFormArray.GetString.
	/// </summary>
	public static string GetString(string key, string language)
	{
		return mStringTable.GetString(language, key);
	}
	
	public static string GetString(string key)
	{
		CheckTable();
		return GetString(key, mSetLanguage.ToString());
	}
}
