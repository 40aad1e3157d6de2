/*
 * Static caches of game data read from tables in Resources. Each getter fills its dictionary on
 * first call, then answers lookups from memory. A missing key returns 0 or null. The show tables
 * are loaded only by an explicit ReadShowData call, and talk lines are loaded lazily as text.
 */
using UnityEngine;
using System.Collections.Generic;

public class TableManager {
	
	public static Dictionary<int, CMonster> mMonsterDic = new Dictionary<int, CMonster>();
	
	public static Dictionary<string, CMerge> mMergeDic = new Dictionary<string, CMerge>();
	
	public static Dictionary<int, CEgg> mEggDic = new Dictionary<int, CEgg>();
	
	public static Dictionary<int, CTheme> mThemeDic = new Dictionary<int, CTheme>();
	
	public static Dictionary<string, int> mPriceDic = new Dictionary<string, int>();
	
	public static OOFormArray mShowNormal;
	
	public static OOFormArray mShowSpecial;
	
	public static string[] mTalkList = new string[]{};
	
	public static void ReadShowData()
	{
		mShowNormal = OOFormArray.ReadFromResources("OOForm/Table/ShowNormalTable");
		mShowSpecial = OOFormArray.ReadFromResources("OOForm/Table/ShowSpecialTable");
	}
		
	public static int GetPrice(string itemID)
	{
		// The cache counts as unloaded while it is empty. A price table with no data rows is
		// therefore read again on every call.
		if (mPriceDic.Count <= 0)
		{
			OOFormArray priceTable = OOFormArray.ReadFromResources("OOForm/Table/TPriceTable");
			// Loops start at row 1, so row 0 is never stored. A duplicate item name keeps the
			// price from the later row.
			for (int i = 1; i < priceTable.mRowCount; i++)
			{
				priceTable.SetCurrentRow(i);
				
				mPriceDic[priceTable.GetString("item")] = priceTable.GetInt("price");
			}
		}
		
		if (mPriceDic.ContainsKey(itemID))
		{
			return mPriceDic[itemID];
		}
		
		return 0;
	}
	
	public static CEgg GetEggData(int eggID)
	{
		if (mEggDic.Count <= 0)
		{
			OOFormArray eggTable = OOFormArray.ReadFromResources("OOForm/Table/EggTable");
			
			for (int i = 1; i < eggTable.mRowCount; i++)
			{
				eggTable.SetCurrentRow(i);
				CEgg egg = new CEgg();
				// The egg ID is the row index, so row 3 becomes egg 3 and GetEggData(0) returns
				// null.
				egg.mEggID = i;
				egg.mSpecialRare = eggTable.GetFloat("special_rare");
				egg.mBreakTime = eggTable.GetInt("break_time");
				egg.mPrice = eggTable.GetInt("price");
				egg.mEggLevel = eggTable.GetInt("level");
				
				mEggDic[i] = egg;
			}
		}
		
		if (mEggDic.ContainsKey(eggID))
		{
			return mEggDic[eggID];
		}
		
		return null;
	}
	
	public static CMonster GetMonsterData(int monsterID)
	{
		if (mMonsterDic.Count <= 0)
		{
			OOFormArray monsterTable = OOFormArray.ReadFromResources("OOForm/Table/Monsters");	
			OOFormArray infoTable = OOFormArray.ReadFromResources("OOForm/Table/MonsterInfo_CN");
			
			for (int i = 1; i < monsterTable.mRowCount; i++)
			{
				monsterTable.SetCurrentRow(i);
				// Monsters and MonsterInfo_CN are read in step at the same row index, so row i of
				// both files describes monster i.
				infoTable.SetCurrentRow(i);
				
				CMonster monster = new CMonster();
				monster.mName = infoTable.GetString("name");
				monster.mMonsterID = i;
				monster.mTypeString = infoTable.GetString("type");
				monster.FillConditions(monsterTable.GetString("conditions"));
				monster.mMonsterType = monsterTable.GetInt("type");
				monster.mRare = monsterTable.GetFloat("rare");
				monster.mMergeRare = monsterTable.GetFloat("merge_rare");
				monster.FillLayEgg(monsterTable.GetString("lay_egg"));
				monster.mLayTime = monsterTable.GetInt("lay_time");
				monster.mGrowTime = monsterTable.GetInt("grow_time");
				monster.FillEnvironment(monsterTable.GetString("environment"));
				monster.mMonsterLevel = monsterTable.GetInt("level");
				monster.mShowLevel = monsterTable.GetInt("show_level");
				
				monster.mPrice = monsterTable.GetInt("price");
				
				mMonsterDic[i] = monster;
			}
		}
		
		if (mMonsterDic.ContainsKey(monsterID))
		{
			return mMonsterDic[monsterID];
		}
		
		return null;
	}
	
	public static CMerge GetMergeData(string mergeKey)
	{
		if (mMergeDic.Count <= 0)
		{
			OOFormArray mergeTable = OOFormArray.ReadFromResources("OOForm/Table/MergeTable");
			
			for (int i = 1; i < mergeTable.mRowCount; i++)
			{
				mergeTable.SetCurrentRow(i);
				
				CMerge merge = new CMerge();
				merge.mMergeKey = mergeTable.GetString("merge_source");
				merge.mMergeTarget = mergeTable.GetInt("merge_target");
				merge.FillMergeConditions(mergeTable.GetString("conditions"));
				
				// Keyed by the merge_source text rather than by row. A repeated source string
				// keeps only the last row.
				mMergeDic[merge.mMergeKey] = merge;
			}
		}
		
		if (mMergeDic.ContainsKey(mergeKey))
		{
			return mMergeDic[mergeKey];
		}
		
		return null;
	}
	
	public static CTheme GetThemeInfo(int themeIndex)
	{
		if (mThemeDic.Count <= 0)
		{
			OOFormArray themeTable = OOFormArray.ReadFromResources("OOForm/Table/ThemeTable");
			
			for (int i = 1; i < themeTable.mRowCount; i++)
			{
				themeTable.SetCurrentRow(i);
				
				CTheme theme = new CTheme();
				theme.mThemeID = i;
				theme.mThemeEnvironment = themeTable.GetString("environment");
				theme.mUnlockLevel= themeTable.GetInt("unlock");
				// The description key is built from the row index: theme 2 reads Scene_Info_2
				// through OStringTable, which loads the string table if needed.
				theme.mThemeInfo = OStringTable.GetString("Scene_Info_" + i.ToString());
				mThemeDic[i] = theme;
			}
		}
		if (mThemeDic.ContainsKey(themeIndex))
		{
			return mThemeDic[themeIndex];
		}
		return null;
	}
	
	public static string GetTalk()
	{
		if (mTalkList.Length <= 0)
		{
			TextAsset ta = Resources.Load("OOForm/Table/SpriteTalkCn") as TextAsset;
			mTalkList = ta.text.Split('\n');
		}
		
		// Random.Range with ints excludes the upper bound, so the index runs from 0 to Length
		// minus 1.
		return mTalkList[Random.Range(0, mTalkList.Length)];
	}
}
