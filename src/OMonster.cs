/*
 * Runtime monster instance identified by a GUID string. It points to its table entry through
 * mMonsterID and tracks state, level, nutrition and a JSON property bag.
 */
using UnityEngine;

public class OMonster
{
    //目前狀態
    public int mMonsterState = 0;

    public string mUDID;
    
    public int mMonsterID;
    
    public int mGeneration;
    
    public int mNutrition;

    public int mLevel = 1;

    public string mPropertyJson = "{}";

    public string mPropertyString = string.Empty;


    //一秒更新幾次
    public void OnUpdate(int updateSecond)
    {
        // Adds updateSecond per call.
        mNutrition += updateSecond;
    }
    
    //取得寶物件屬性
    public CMonster GetMonsterData()
    {
        // The table entry is looked up on every call; no reference is cached.
        return TableManager.GetMonsterData(mMonsterID);
    }
    
    //Moonster 吃東森增加食物
    public void AddNutrition(int addNutrition)
    {
        mNutrition += addNutrition;
    }
}
