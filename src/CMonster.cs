/*
 * Describes one monster type from the tables and parses its text columns. These are
 * underscore-separated environments, a JSON map of egg IDs to laying weights, and a JSON condition
 * object. The Fill methods must run before the environment list, egg list or conditions are read,
 * because those fields stay null until then. IsConditionSatisfied checks only the optional Time
 * condition, against the minute of the day held by CMonsterManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CMonster {

	//寵物對應的ID,用Label來命名物件,
	public int mMonsterID;

    //戰鬥出來的關卡
    public int mMonsterLevel;

    //顯示給玩家看的寵物等級
    public int mShowLevel;

	//怪物類型,一般0,限時1,久待2
	public int mMonsterType;
	
	//寵物名稱
	public string mName = string.Empty;
	
	//寵物字串擺列
	public string mTypeString = string.Empty;
	
	//解鎖條件 ex:賣出寵物_type_type_type_子物件數量
	public string mConditionsString;
	
	//解鎖條件HASH
	public Hashtable mConditionsHash;

    //出現機率
    public float mRare;
	
	//融合機率
	public float mMergeRare;
	
	//產卵 獅子王:{1000000 = 1,2000000 = 2}
	public string mLayEggString;
	
	public Dictionary<int,float> mLayEggList;
	
	//產卵週期
	public int mLayTime;
	
	//變成成長後的時間秒
	public int mGrowTime;

	//環境
	public string mEnvironment;
    public List<string> mEnvironmentList;
	
	//寵物價格
	public int mPrice;

    public void FillEnvironment(string environmentString)
    {
        mEnvironment = environmentString;
        // A new list is built on every call. An empty string still yields one empty entry.
        mEnvironmentList = new List<string>();
        mEnvironmentList.AddRange(environmentString.Split('_'));
    }

	public void FillLayEgg(string layeggString){
        // Single quotes become double quotes before decoding, so a cell written as {'1000000':1}
        // parses as JSON.
        mLayEggString = layeggString.Replace("'", "\"");
		Hashtable tempConditionList = (Hashtable)MiniJSON.jsonDecode(mLayEggString);
		mLayEggList = new Dictionary<int , float>();
		
        // When decoding yields null, mLayEggList stays empty rather than null.
        if (tempConditionList != null)
        {
            foreach (string key in tempConditionList.Keys)
            {
                // Keys must be integer text and values must decode as double. A non-numeric key
                // throws FormatException, and any other value type fails the cast.
                int newKey = int.Parse(key);
                float value = (float)((double)tempConditionList[key]);
                mLayEggList[newKey] = value;
            }
        }
        // The stored string is put back to the raw input, so mLayEggString keeps its single
        // quotes.
        mLayEggString = layeggString;
	}
	
	/*
	{"Sprite":"1_1"}
	{}
	*/
	public void FillConditions(string conditionString){
        mConditionsString = conditionString.Replace("'", "\"");
		mConditionsHash = (Hashtable)MiniJSON.jsonDecode(mConditionsString);
		
		// An empty or unparseable condition becomes an empty table, so later ContainsKey checks
		// simply find nothing.
		if(mConditionsHash == null){
			mConditionsHash = new Hashtable();
		}
	}
	
	//時間
	public bool IsSatisfiedTime(){
		
		if(mConditionsHash.ContainsKey("Time")){
			// The format is "HH:MM-HH:MM", and both ends are inclusive, in minutes since midnight.
			// For example, "08:30-17:00" gives 510 and 1020, and a count of 600 passes. A window
			// such as "22:00-02:00", whose start is after its end, never passes.
			string newHourString = (string)mConditionsHash["Time"];
			string finalHourString = newHourString.Split('-')[0];
			string beginHourString = newHourString.Split('-')[1];
			
			int finalMininumCount = int.Parse(finalHourString.Split(':')[0])*60 + int.Parse(finalHourString.Split(':')[1]);
			int beginHourCount = int.Parse(beginHourString.Split(':')[0])*60 + int.Parse(beginHourString.Split(':')[1]);
			
			if(finalMininumCount <= CMonsterManager.Instance.GetTodayMinuteCount() && beginHourCount >= CMonsterManager.Instance.GetTodayMinuteCount()){
				return true;
			}
			return false;
		}
		// Monsters with no Time key are always allowed.
		return true;
	}
	
	public bool IsConditionSatisfied(){
        // Only the time window is checked here; level, environment and Sprite rules are checked in
        // CMonsterManager.
        if (!IsSatisfiedTime())
        {
            return false;
        }
		return true;
	}
}
