/*
 * Lazily created singleton that decides which monster types may appear now and draws random
 * monsters and eggs from them. The refresh and Set methods scan TableManager.mMonsterDic and
 * filter by level, theme environment, owned counts, time window and type. Type 1 goes to the
 * normal pool and type 2 to the special pool, and the results are cached in
 * mSatisfiedNormalMonster and mSatisfiedSpecialMonster. The random pickers walk those cached
 * arrays by cumulative mRare, so a refresh or Set call must come first or they enumerate a null
 * array. The time of day comes from mSetHour and mSetMinute, not the live clock.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class CMonsterManager{
	
    //================================================================初始設定時間
    public DateTime mNowTime;
    /// <summary>
    /// The hour comes from the clock at creation. mSetMinute stays 0 until SetTime, so at first the
    /// minute count is a whole hour.
    /// </summary>
    public int mSetHour = 0;
    public int mSetMinute = 0;

    //================================================================環境主題編號
    public int mSetTheme = 1;

    private CTheme mTheme;
    
    //================================================================符合條件普通物件
    public CMonster [] mSatisfiedNormalMonster;
    
    //================================================================符合條件特殊物件
    public CMonster [] mSatisfiedSpecialMonster;
	
	
	private static CMonsterManager mInstance = null;
    public static CMonsterManager Instance
    {
		get { 
			// The first access creates the instance and stamps the clock; later accesses reuse it.
			if(mInstance == null){
				mInstance = new CMonsterManager();
				mInstance.mNowTime = DateTime.Now;
				mInstance.mSetHour = DateTime.Now.Hour;
			}
			return mInstance;
		}
    }
    //=========================================================================取得目前時間
    public DateTime GetCurrentTime()
    {
        return mNowTime;
    }
	
    //=========================================================================取得環境
    public string mEnvironment
    {
        get {
            // The theme is looked up on every read and kept in mTheme. An unknown theme yields an
            // empty string, and then no environment tag can match.
            mTheme = TableManager.GetThemeInfo(GameDataCenter.Instance.mTheme);
            if (mTheme != null)
            {
                return mTheme.mThemeEnvironment;
            }
            return string.Empty;
        }
    }
	
	public int GetTodayMinuteCount(){
		// Minutes since midnight; for example, 14:25 gives 865.
		return (mSetHour * 60) + mSetMinute;
	}
	
    //========================================================================檢查出現等級
    bool IsMonsterSatisfiedLevel(CMonster monster)
    {
        // A monster qualifies only when its mMonsterLevel is at most the player level held in
        // GameDataCenter.
        if (monster.mMonsterLevel > GameDataCenter.Instance.mLevel)
        {
            return false;
        }
        return true;
    }

    //========================================================================檢查環境
    bool IsMonsterSatisfiedEnvironment(CMonster monster)
    {
        // An empty environment means the monster fits every theme.
        if (monster.mEnvironment == string.Empty)
        {
            return true;
        }

        foreach(string tempValue in monster.mEnvironmentList)
        {
            // Each tag is wrapped in underscores before matching. Tag "Fish" matches "_Fish_" but
            // not "_Fishing_", so a tag matches only where the theme text has an underscore on
            // both sides of it.
            if (mEnvironment.Contains("_" + tempValue + "_"))
            {
                return true;
            }
        }

        return false;
    }

    //========================================================================檢查收集子物件
    bool IsMonsterSatisfiedSprites(CMonster monster)
    {
        if (monster.mConditionsHash.ContainsKey("Sprite"))
        {
            // The Sprite condition is a set of "&"-separated "monsterID_count" cells, and every
            // cell must hold. For example, "3_2&5_1" needs at least 2 of monster 3 and 1 of
            // monster 5. A cell with no underscore or with non-numeric parts throws.
            string tempConditionString = (string)monster.mConditionsHash["Sprite"];
            string [] tempConditionCells = tempConditionString.Split('&');
            foreach(string conditionCell in tempConditionCells)
            {
                string[] splitConditionCell = conditionCell.Split('_');
                if(GameDataCenter.Instance.GetMonsterCount(int.Parse(splitConditionCell[0])) < int.Parse(splitConditionCell[1]))
                {
                    return false;
                }
            }
        }
        return true;
    }

    //=========================================================================確認物件是否為出現的物件
    bool IsMonsterSatisfied(CMonster monster)
    {
        // The checks stop at the first failure. The time window is not part of this chain.
        if(!IsMonsterSatisfiedLevel(monster)){
            return false;
        }

        if (!IsMonsterSatisfiedEnvironment(monster))
        {
            return false;
        }

        if (!IsMonsterSatisfiedSprites(monster))
        {
            return false;
        }

        return true;
    }

    //=========================================================================取得符合條件的一般物件
    public CMonster[] RefreshSatisfiedNormalMonster()
    {
        TableManager.GetMonsterData(0);
        List<CMonster> resultList = new List<CMonster>();
        foreach (CMonster monster in TableManager.mMonsterDic.Values)
        {
            // Only type 1 monsters enter the normal pool on this path; the time window is not
            // applied.
            if(IsMonsterSatisfied(monster) && monster.mMonsterType == 1)
            {
                resultList.Add(monster);
            }
        }
        return resultList.ToArray();
    }

    //=========================================================================取得符合條件的特殊物件
    public CMonster[] RefreshSatisfiedSpecialMonster()
    {
        TableManager.GetMonsterData(0);
        List<CMonster> resultList = new List<CMonster>();
        foreach (CMonster monster in TableManager.mMonsterDic.Values)
        {
            // Type 2 forms the special pool; other types are in neither pool here.
            if (IsMonsterSatisfied(monster) && monster.mMonsterType == 2)
            {
                resultList.Add(monster);
            }
        }
        return resultList.ToArray();
    }

    //=========================================================================刷新所有物件
    public void RefreshAllSatisfiedMonster()
    {
        // Both cached pools are replaced here, and the random pickers read these arrays.
        mSatisfiedNormalMonster = RefreshSatisfiedNormalMonster();

        mSatisfiedSpecialMonster = RefreshSatisfiedSpecialMonster();
    }

    //=========================================================================取得物件
    public OMonster GetMonster(int monsterID)
    {
        OMonster returnValue = new OMonster();
        // Every call makes a new GUID string, so two draws of the same type are distinct
        // instances. Only the ID and UDID are set; other fields keep their defaults.
        returnValue.mUDID = Guid.NewGuid().ToString();
        returnValue.mMonsterID = monsterID;
        return returnValue;
    }

    //=========================================================================決定物件
    public OMonster GetRandomNormalMonster(int motherID , int level)
    {
        // ID 1 is returned when the pool is empty and no monster is picked.
        int decideID = 1;

        float totalRare = 0.0f;
        string totalString = string.Empty;
        bool isMotherinSatisfiedList = false;

        foreach(CMonster satisfiedMonster in mSatisfiedNormalMonster)
        {
            // totalRare is the sum of mRare over the normal pool; totalString records each running
            // sum for the log.
            totalRare += satisfiedMonster.mRare;
            totalString += totalRare.ToString() + "_"; 
            if (satisfiedMonster.mMonsterID == motherID)
            {
                isMotherinSatisfiedList = true;
            }
        }
        
        CMonster motherData = TableManager.GetMonsterData(motherID);

        float tempMotherRnd = UnityEngine.Random.value;

        Debug.Log("Mother rnd:" + tempMotherRnd.ToString());

        // First, with probability mMergeRare the child is the mother's own type, whether or not
        // the mother is in the pool. With mMergeRare 0.3, a roll of 0.12 returns motherID.
        if (motherData != null && tempMotherRnd < motherData.mMergeRare)
        {
            return GetMonster(motherID);
        }

        float maxRareValue = 0.0f;

        // Keeps the highest of `level` uniform rolls over [0, totalRare], which favours monsters
        // late in the array. For weights 1,1,2 (cumulative 1,2,4) and level 3, the chance the
        // maximum exceeds 2 and picks the third monster is 1 - (1/2)^3 = 7/8. Level 1 is a plain
        // weighted draw. Level 0 leaves the maximum at 0, which picks the first monster.
        for (int count = 0; count < level; count++)
        {
            float rndValue = UnityEngine.Random.Range(0.0f , totalRare);

            if (rndValue > maxRareValue)
            {
                maxRareValue = rndValue;
                Debug.Log("............." + maxRareValue.ToString());
            }
        }

        Debug.Log(totalString);

        Debug.Log(maxRareValue.ToString() + "_" + totalRare);

        float decideValue = 0.0f;

        // Cumulative walk in array order: the first monster whose running sum reaches the value
        // wins.
        foreach (CMonster satisfiedMonster in mSatisfiedNormalMonster)
        {
            decideValue += satisfiedMonster.mRare;
            if (maxRareValue <= decideValue)
            {
                decideID = satisfiedMonster.mMonsterID;
                break;
            }
        }

        return GetMonster(decideID);

    }

    //========================================================================決定一般物件
    public OMonster GetRandomNormalMonster()
    {
        int decideID = 1;
        float totalRare = 0.0f;


        string totalString = string.Empty;

        foreach (CMonster satisfiedMonster in mSatisfiedNormalMonster)
        {
            totalRare += satisfiedMonster.mRare;
            totalString += totalRare.ToString() + "_";
        }


        // A single weighted roll with no mother shortcut. For weights 5,3,2 the total is 10; a
        // roll of 6.4 is past 5 and within 8, so the second monster is picked.
        float rndValue = UnityEngine.Random.Range(0.0f, totalRare);


        Debug.Log(totalString);

        Debug.Log(rndValue.ToString() + "_" + totalRare);



        float decideValue = 0.0f;

        foreach (CMonster satisfiedMonster in mSatisfiedNormalMonster)
        {
            decideValue += satisfiedMonster.mRare;
            if (rndValue <= decideValue)
            {
                decideID = satisfiedMonster.mMonsterID;
                break;
            }
        }

        return GetMonster(decideID);
    }

    //=========================================================================決定特殊物件
    public OMonster GetRandomSpecialMonster()
    {
        OMonster returnValue = new OMonster();
        // This instance is returned only when the special draw passes both steps.
        returnValue.mUDID = Guid.NewGuid().ToString();

        int decideID = -1;

        float totalRare = 0.0f;
        CMonster decideMonster = null;

        foreach (CMonster satisfiedMonster in mSatisfiedSpecialMonster)
        {
            totalRare += satisfiedMonster.mRare;
        }

        float rndValue = UnityEngine.Random.Range(0.0f, totalRare);

        float decideValue = 0.0f;

        foreach (CMonster satisfiedMonster in mSatisfiedSpecialMonster)
        {
            decideValue += satisfiedMonster.mRare;
            if (rndValue <= decideValue)
            {
                decideID = satisfiedMonster.mMonsterID;
                decideMonster = satisfiedMonster;
                break;
            }
        }
        
        // -1 remains only when the special pool is empty, and the draw then falls back to the
        // normal pool.
        if(decideID == -1)
        {
            return GetRandomNormalMonster();
        }
        
        

        // Second gate: the picked special monster is kept with probability mMergeRare, otherwise a
        // normal monster is drawn. With mMergeRare 0.25, three draws in four fall back.
        if (UnityEngine.Random.value < decideMonster.mMergeRare)
        {
            returnValue.mMonsterID = decideID;
        }
        else
        {
            return GetRandomNormalMonster();
        }
        
        return returnValue;
    }

    //==========================================================================製作蛋
    public OEgg GetRandomEgg(CMonster mother)
    {
        // Weighted draw over the mother's egg map, defaulting to egg 1 if the map is empty.
        // FillLayEgg must have run on mother or mLayEggList is null.
        OEgg returnEgg = new OEgg();
        int decideID = 1;

        float totalRare = 0.0f;


        foreach (float kValue in mother.mLayEggList.Values)
        {
            totalRare += kValue;
        }

        float rndValue = UnityEngine.Random.Range(0.0f, totalRare);


        float decideValue = 0.0f;

        // A Dictionary enumerates Keys and Values in the same order, so this walk matches the
        // total above. For {1000000:1, 2000000:3} the total is 4, and a roll of 2.5 passes 1 and
        // picks 2000000.
        foreach (int key in mother.mLayEggList.Keys)
        {
            decideValue += mother.mLayEggList[key];
            if (rndValue <= decideValue)
            {
                decideID = key;
                break;
            }
        }
        returnEgg.mUDID = Guid.NewGuid().ToString();
        returnEgg.mEggID = decideID;
        return returnEgg;
    }


    //=======================================================================設定時間，並檢查所有條件
    public void SetTime(System.DateTime setTime){
        
        // Only the minute is taken from setTime; the hour keeps its value from creation and the
        // date is ignored.
        mSetMinute = setTime.Minute;
		
		//環境
		mSatisfiedNormalMonster = GetThemeConditionSatisfiedMonster(mSetTheme);
		
		//限時寵物
		mSatisfiedSpecialMonster = GetConditionSatisfiedMonster(2);
	}
	
    //======================================================================取得所有時間滿足條件的物件
    public CMonster[] GetConditionSatisfiedMonster()
    {
        TableManager.GetMonsterData(0);
        List<CMonster> resultList = new List<CMonster>();
        foreach (CMonster monster in TableManager.mMonsterDic.Values)
        {
            // This overload keeps every type that passes the time window.
            if (monster.IsConditionSatisfied())
            {
                resultList.Add(monster);
            }
        }
        return resultList.ToArray();
    }

    //======================================================================取得主題滿足條件的物件
    public CMonster[] GetThemeConditionSatisfiedMonster(int themeIndex)
    {
        TableManager.GetMonsterData(0);
        CTheme theme = TableManager.GetThemeInfo(themeIndex);
        List<CMonster> resultList = new List<CMonster>();
        foreach (CMonster monster in TableManager.mMonsterDic.Values)
        {
            // isInTheme starts true for monsters with no environment, and any tag match also sets
            // it. An unknown theme leaves only monsters with no environment.
            bool isInTheme = monster.mEnvironment == string.Empty;
            foreach (string tempValue in monster.mEnvironmentList)
            {
                if (theme != null && theme.mThemeEnvironment.Contains("_" + tempValue + "_"))
                {
                    isInTheme = true;
                }
            }
            // Only type 1 monsters that are in the theme and inside their time window are kept.
            if (isInTheme && monster.IsConditionSatisfied() && monster.mMonsterType == 1)
            {
                resultList.Add(monster);
            }
        }
        return resultList.ToArray();
    }
    
    //======================================================================
    public CMonster[] GetConditionSatisfiedMonster(int type)
    {
        TableManager.GetMonsterData(0);
        List<CMonster> resultList = new List<CMonster>();
        foreach (CMonster monster in TableManager.mMonsterDic.Values)
        {
			if(monster.IsConditionSatisfied() && monster.mMonsterType == type){
				resultList.Add(monster);
			}
        }
        return resultList.ToArray();
    }
	
	//=======================================================================設定主題
    public void SetTheme(int themeIndex)
    {
		mSetTheme = themeIndex;
        // Only the normal pool is rebuilt; the special pool keeps its earlier contents.
        mSatisfiedNormalMonster = GetThemeConditionSatisfiedMonster(themeIndex);
    }
	
}
