/*
 * Holds the player's persistent progress as a key/value table (mSaveData, one row per key with its
 * data in a "value" column) plus the live scene lists, and saves it as an encrypted file. Instance
 * builds the object lazily, and ReadData loads the main file, then a backup copy, then bundled
 * defaults, checking each file against a digest kept in PlayerPrefs. Properties such as mLevel and
 * mMoney read and write the table directly. mExperience, mTheme, mLastRefresh and the monster and
 * egg lists are plain fields that InitData fills from the table and SaveData copies back. Helpers
 * for water time, experience, money, food and capacity all work on this state.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using LitJson;

using System;
using System.IO ;  

public class GameDataCenter
{

    private static GameDataCenter mInstance = null;

    public int mExperience = 0;

    /// <summary>
    /// Creates the single shared object on first access, which also loads the save through
    /// ReadData.
    /// </summary>
    public static GameDataCenter Instance
    {
        get { if (mInstance == null)
            NewInstance();
            
            return mInstance; 
        }
    }
    /// <summary>
    /// Replaces any existing instance with a fresh one and reloads from disk, so in-memory changes
    /// that were not saved are dropped.
    /// </summary>
    public static void NewInstance()
    {
        mInstance = new GameDataCenter();
        mInstance.ReadData();
    }

    /// <summary>
    /// Backs every Get/Set call: the key sits in column 0 and the data in the "value" column. It is
    /// assigned by ReadData, which the Instance getter runs before returning.
    /// </summary>
    public OOFormArray mSaveData;

    public string CanWritePath
    {
        get
        {
            string savePath = string.Empty;


            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // On iOS, two trailing path segments are cut from dataPath and "/Documents" is
                // appended. For "/x/App/Game.app/Data" the first cut gives "/x/App/Game.app", the
                // second gives "/x/App", and the result is "/x/App/Documents".
                string target = Application.dataPath.Substring(0, Application.dataPath.LastIndexOf('/'));
                savePath = target.Substring(0, target.LastIndexOf('/')) + "/Documents";
            }
            else if (Application.platform == RuntimePlatform.Android)
            {

                savePath = Application.persistentDataPath;
            }
            else
            {
                // Other platforms, the editor included, write into the game's data folder.
                savePath = Application.dataPath;
            }


            return savePath;
        }
    }

    public string mSavePath
    {
        
        get { return CanWritePath + "/SaveData.txt"; 
        }
    }

    public string mCopySavePath
    {

        get
        {
            return CanWritePath + "/SaveDataCopy.txt";
        }
    }
    
    /// <summary>
    /// The digest is copied before the file, so CopyFileMD5 describes the copy being made. ReadData
    /// calls this right after the main file passed its digest check, so the backup holds verified
    /// data.
    /// </summary>
    public void CopySaveData()
    {
        if(System.IO.File.Exists(mSavePath))
        {
            CopyFileMD5 = SaveFileMD5;
            System.IO.File.Copy(mSavePath, mCopySavePath, true);
        }
    }

    /// <summary>
    /// Tries three sources in turn: the main file if its digest equals SaveFileMD5, then the backup
    /// if its digest equals CopyFileMD5, then the "Datas/SaveData" resource. A file that exists but
    /// fails its check is treated like a missing one. InitData runs only after a file was loaded.
    /// </summary>
    public void ReadData()
    {
        if (System.IO.File.Exists(mSavePath))
        {
            string encryptedText = OOFormTools.ReadFileText(mSavePath);
            if (DeHack.MD5(encryptedText) == SaveFileMD5)
            {
                mSaveData = OOFormArray.GetForm(DeHack.Decrypt(encryptedText));
                InitData();
                // The backup is refreshed only after a good load, so a file that failed its check
                // never overwrites a good copy.
                CopySaveData();
            }
            else if (System.IO.File.Exists(mCopySavePath))
            {
                encryptedText = OOFormTools.ReadFileText(mCopySavePath);
                if (DeHack.MD5(encryptedText) == CopyFileMD5)
                {
                    mSaveData = OOFormArray.GetForm(DeHack.Decrypt(encryptedText));
                    // The good backup is not copied over the main file here; the main file is
                    // replaced at the next SaveData.
                    InitData();
                }
                else
                {
                    // On this defaults path InitData does not run, so SaveData stores the current
                    // field values (mExperience 0, mTheme 1, empty lists) alongside the resource
                    // rows. This happens only if IsGameHelp does not make SaveData return early.
                    mSaveData = OOFormArray.ReadFromResources("Datas/SaveData");
                    SaveData();
                }

            }
            else
            {
                mSaveData = OOFormArray.ReadFromResources("Datas/SaveData");
                SaveData();
            }
        }
        else
        {
            mSaveData = OOFormArray.ReadFromResources("Datas/SaveData");
            SaveData();
        }
    }

    /// <summary>
    /// Appends a row for an unknown key before writing. The key goes into column 0 of the new last
    /// row and into mRowDic first, because the write that follows finds the row by key name rather
    /// than by index.
    /// </summary>
    public void SetInt(string key, int setValue)
    {
        if (mSaveData.GetRow(key) == -1)
        {
            mSaveData.InsertRow(mSaveData.mRowCount);
            mSaveData.SetString(key, 0, mSaveData.mRowCount - 1); 
            mSaveData.mRowDic[key] = mSaveData.mRowCount-1;
        }
        mSaveData.SetInt(setValue, "value", key); 
    }

    /// <summary>
    /// Same row creation as SetInt, but stores text.
    /// </summary>
    public void SetString(string key, string setValue)
    {
        if (mSaveData.GetRow(key) == -1)
        {
            mSaveData.InsertRow(mSaveData.mRowCount);
            mSaveData.SetString(key, 0, mSaveData.mRowCount - 1);
            mSaveData.mRowDic[key] = mSaveData.mRowCount - 1;
        }
        mSaveData.SetString(setValue, "value", key); 
    }

    /// <summary>
    /// Reads the text back with DateTime.Parse, so a value stored with ToString round-trips only
    /// under the same culture settings; text that does not parse throws FormatException. A missing
    /// key gives the current time.
    /// </summary>
    public System.DateTime GetDateTime(string key)
    {
        if (mSaveData.GetRow(key) != -1)
        {
            return System.DateTime.Parse(GetString(key));
        }
        return DateTime.Now;
    }

    /// <summary>
    /// Returns defaultTime when the key has no row.
    /// </summary>
    public System.DateTime GetDateTime(string key, System.DateTime defaultTime)
    {
        if (mSaveData.GetRow(key) != -1)
        {
            return System.DateTime.Parse(GetString(key));
        }
        return defaultTime;
    }

    public void SetDateTime(string key, System.DateTime setTime)
    {
        if (mSaveData.GetRow(key) == -1)
        {
            mSaveData.InsertRow(mSaveData.mRowCount);
            mSaveData.SetString(key, 0,mSaveData.mRowCount - 1);
            mSaveData.mRowDic[key] = mSaveData.mRowCount - 1;
        }
        mSaveData.SetString(setTime.ToString(), "value", key);
    }

    public int GetInt(string key) 
    {
        return mSaveData.GetInt("value", key);
    }

    /// <summary>
    /// Returns defaultValue only when the key has no row; an existing row is read as it is.
    /// </summary>
    public int GetInt(string key, int defaultValue)
    {
        if (mSaveData.GetRow(key) != -1)
        {
            return mSaveData.GetInt("value", key);
        }
        return defaultValue;
    }
    public string GetString(string key)
    {
        return  mSaveData.GetString("value", key);
    }

    /// <summary>
    /// Copies the field-backed state into the table, encrypts the whole table text, overwrites the
    /// main file, then records the digest of exactly that text so the next ReadData accepts it.
    /// Nothing is written while IsGameHelp is true. mLevel and mMoney already live in the table, so
    /// their two lines rewrite the same values.
    /// </summary>
    public void SaveData()
    {

        if (IsGameHelp)
            return;

        SetInt("mLevel", mLevel);
        SetInt("mMoney", mMoney);
        SetInt("mExperience", mExperience);
        SetInt("mTheme", mTheme);
        // Stored with ToString and read back in InitData through GetDateTime's DateTime.Parse.
        SetString("mLastRefresh", mLastRefresh.ToString());
        SetString("mSceneMonsterList", JsonMapper.ToJson(mSceneMonsterList));
        
        SetString("mSceneEggList", JsonMapper.ToJson(mSceneEggList));
       
        
        string encryptedText = DeHack.Encrypt(mSaveData.ToString());
        OOFormTools.WriteFileText(mSavePath, encryptedText);

        // The digest is recorded only once WriteFileText has returned.
        SaveFileMD5 = DeHack.MD5(encryptedText);
        Debug.Log("Save...............Data........");
    }

    /// <summary>
    /// Digest of the last main file written, kept in PlayerPrefs apart from the file. Each set
    /// calls PlayerPrefs.Save, so the value is persisted before the next read.
    /// </summary>
    public string SaveFileMD5
    {
        get { return PlayerPrefs.GetString("SaveFileMD5", string.Empty); }
        set
        {
            PlayerPrefs.SetString("SaveFileMD5", value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Digest of the backup file, set by CopySaveData.
    /// </summary>
    public string CopyFileMD5
    {
        get { return PlayerPrefs.GetString("CopyFileMD5", string.Empty); }
        set
        {
            PlayerPrefs.SetString("CopyFileMD5", value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Moves table values into the plain fields after a load, using defaults for missing keys
    /// (level 1, money 500, experience 0, theme 1), and looks up the theme record. It also marks
    /// scene 1 open on every load. A list that deserializes to null is replaced with an empty list,
    /// so the update loops always have a list.
    /// </summary>
    public void InitData()
    {
        mLevel = GetInt("mLevel", 1);
        mMoney = GetInt("mMoney", 500);


        mExperience = GetInt("mExperience", 0);


        mTheme = GetInt("mTheme", 1);
        mThemeData = TableManager.GetThemeInfo(mTheme);


        // With no saved value this is the current time, so no time appears to have passed.
        mLastRefresh = GetDateTime("mLastRefresh");
        
        SetSceneOpen(1);
        


        mSceneMonsterList = JsonMapper.ToObject<List<OMonster>>(GetString("mSceneMonsterList"));
        if (mSceneMonsterList == null)
        {
            mSceneMonsterList = new List<OMonster>();
        }


        mSceneEggList = JsonMapper.ToObject<List<OEgg>>(GetString("mSceneEggList"));
        if (mSceneEggList == null)
        {
            mSceneEggList = new List<OEgg>();
        }

    }

    /// <summary>
    /// Lives only in the table: each read is a key lookup and each write goes through SetInt, so
    /// changes reach the file at the next SaveData.
    /// </summary>
    public int mLevel
    {
        get
        {
            return GetInt("mLevel", 1);

        }
        set
        {
            SetInt("mLevel", value);
        }
    }

    public int mMoney
    {
        get
        {
            return GetInt("mMoney", 500);

        }
        set
        {
            SetInt("mMoney", value);
        }

    }
    /// <summary>
    /// True when the key is missing; while true, SaveData writes nothing.
    /// </summary>
    public bool IsGameHelp
    {
        get
        {
            return GetInt("mIsGameHelp", 1)==1?true:false;
        }
        set { SetInt("mIsGameHelp", value?1:0); }
    }

    /// <summary>
    /// DateTime.MinValue when water was never used.
    /// </summary>
    public DateTime mUseWaterTime
    {
        get
        {
            return GetDateTime("mUseWaterTime", System.DateTime.MinValue);
        }
        set
        {
            SetString("mUseWaterTime", value.ToString());
        }
    }

    /// <summary>
    /// Length of one watering in seconds; 900 unless stored.
    /// </summary>
    public int mUseWaterSeconds
    {
        get { return GetInt("mUseWaterSeconds", 900); }
        set { SetInt("mUseWaterSeconds", value); }
    }

    /// <summary>
    /// Scenes never marked by SetSceneOpen read as 0; marked scenes store 1.
    /// </summary>
    public int GetSceneOpen(int scene)
    {
        return GetInt("Scene_Open_" + scene.ToString(), 0);
    }

    public void SetSceneOpen(int scene)
    {
        SetInt("Scene_Open_" + scene.ToString(), 1);
    }
    /// <summary>
    /// Seconds of water left, measured from now. With mUseWaterSeconds 900 and water used 300 s ago
    /// the result is 600. Zero or less means the water has run out.
    /// </summary>
    public int GetWaterTime()
    {
        TimeSpan ts = System.DateTime.Now - mUseWaterTime;
        int seconds = mUseWaterSeconds - (int)ts.TotalSeconds;
        return seconds;
    }

    /// <summary>
    /// Same sum measured up to mLastRefresh instead of now, so it changes only when mLastRefresh
    /// moves. MonsterLogic uses it to decide when monsters may die.
    /// </summary>
    public int GetLessWaterTime()
    {
        TimeSpan ts = mLastRefresh - mUseWaterTime;
        int seconds = mUseWaterSeconds - (int)ts.TotalSeconds;
        return seconds;
    }
    /// <summary>
    /// Collection counts and unlock flags are kept per monster ID under "Monster_Count_" and
    /// "Monster_Open_" keys, and read as 0 when absent.
    /// </summary>
    public int GetMonsterCollectCount(int monsterID)
    {
        return GetInt("Monster_Count_" + monsterID.ToString(), 0);
    }

    public void SetMonsterCollectCount(int monsterID, int count)
    {
        SetInt("Monster_Count_" + monsterID.ToString(), count);
    }

    public int GetMonsterCollectOpen(int monsterID)
    {
        return GetInt("Monster_Open_" + monsterID.ToString(), 0);
    }
    public void SetMonsterCollectOpen(int monsterID)
    {
        SetInt("Monster_Open_" + monsterID.ToString(), 1);
    }
    public void AddMonsterCollectCount(int monsterID)
    {
        int count = GetMonsterCollectCount(monsterID);
        SetMonsterCollectCount(monsterID,count+1);
    }

    public int GetFoodCount(int foodID)
    {
        return GetInt("Food_Count_" + foodID.ToString(), 0);
    }
    /// <summary>
    /// Adds foodAdd, which may be negative, unless the total would drop below zero. With 3 in
    /// stock, -5 would give -2, so nothing changes and false is returned.
    /// </summary>
    public bool AddFoodCount(int foodID, int foodAdd)
    {
        string fKey = "Food_Count_" + foodID.ToString();
        if (foodAdd + GetFoodCount(foodID) >= 0)
        {
            SetInt(fKey,foodAdd + GetFoodCount(foodID));
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Live scene contents; SaveData serializes them to JSON and InitData restores them.
    /// </summary>
    public List<OMonster> mSceneMonsterList = new List<OMonster>();
    public List<OEgg> mSceneEggList = new List<OEgg>();

    public int mTheme = 1;
    public CTheme mThemeData;


    public string mQQName = string.Empty;

    public bool mCanEggIncubation = true;

    /// <summary>
    /// Changes the theme in memory only; it reaches the file at the next SaveData.
    /// </summary>
    public void SetTheme(int themeSet)
    {
        mTheme = themeSet;
        mThemeData = TableManager.GetThemeInfo(mTheme);
    }

    public System.DateTime mLastRefresh;

    private float mOverFreshSecond = 0;

    public int GetPassSecond()
    {
        return (int)(System.DateTime.Now - mLastRefresh).TotalSeconds;
    }

    /// <summary>
    /// Moves mLastRefresh to freshTime only when freshTime is at least one millisecond later;
    /// earlier or equal times leave it unchanged.
    /// </summary>
    public void RefreshMonsters(System.DateTime freshTime)
    {
        TimeSpan ts = freshTime - mLastRefresh;
        

        if (ts.TotalMilliseconds< 1)
            return;

        if (ts.TotalMilliseconds > 0)
        {
            mLastRefresh = freshTime;
        }
    }

    /// <summary>
    /// Moves mLastRefresh to freshTime with no check, even backwards.
    /// </summary>
    public void RefreshNewMonster(System.DateTime freshTime)
    {
        TimeSpan ts = freshTime - mLastRefresh;
        int secondUpdate = (int)ts.TotalSeconds;
        mLastRefresh = freshTime;
    }

    public int mSceneNutrition = 0;
    public int mHelpStep = 0;


    /// <summary>
    /// Capacity is 12 plus one per ten levels (integer division), capped at 20. Level 25 gives 14,
    /// and from level 80 on it is 20.
    /// </summary>
    public int mMaxMonsters
    {
        get
        {
            return Math.Min(12+ mLevel / 10,20);
        }
    }
    /// <summary>
    /// Passes the elapsed seconds to every monster and egg, whatever the water state.
    /// </summary>
    public void UpdateMonsterForce(int secondUpdate)
    {
        foreach (var monster in mSceneMonsterList)
        {
            monster.OnUpdate(secondUpdate);
        }
        foreach (var egg in mSceneEggList)
        {
            egg.OnUpdate(secondUpdate);
        }
    }
    /// <summary>
    /// Growth stops once GetWaterTime is at or below zero.
    /// </summary>
    public void UpdateMonster(int secondUpdate)
    {

        
        if(GetWaterTime() <= 0)
            return;


        UpdateMonsterForce(secondUpdate);
    }

    /// <summary>
    /// Eggs and monsters share the same capacity.
    /// </summary>
    public bool CanAddNew()
    {
        if (mSceneEggList.Count + mSceneMonsterList.Count >= mMaxMonsters)
            return false;
        return true;
    }

    public float GetExperiencePercent()
    {
        return (mExperience) / (float)(mLevel * 100);
    }

    public bool IsEmpty()
    {
        if (mSceneMonsterList.Count + mSceneEggList.Count == 0) 
            return true;
        return false;
    }

    /// <summary>
    /// Counts monsters only, not eggs. The scene is full when monsters fill mMaxMonsters and every
    /// one of them has reached level 10; a single monster below 10 means it is not full.
    /// </summary>
    public bool IsFull()
    {
        if (mSceneMonsterList.Count >= mMaxMonsters)
        {
            foreach (var monster in mSceneMonsterList)
            {
                if (monster.mLevel < 10)
                {
                    return false;
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Levels up when experience reaches mLevel * 100 and keeps the remainder. At level 3 with 250,
    /// adding 80 gives 330, so experience becomes 30 and the level 4. Each call gains at most one
    /// level, and the game is saved only on a level-up.
    /// </summary>
    public void AddExperience(int experienceAdd)
    {
        mExperience += experienceAdd;
        if (mExperience >= mLevel * 100)
        {
            mExperience = mExperience - mLevel * 100;
            mLevel++;
            // The level-up display is skipped when no GameMainManager instance is present.
            GameMainManager mainLogic = GameMainManager.Instance;
            if (mainLogic)
            {
                mainLogic.ShowLvUp();
            }
            SaveData();
        }
    }

    /// <summary>
    /// Refuses a change that would make money negative, and plays the purchase sound only when
    /// spending. Money is a table property, so the new balance reaches the file at the next
    /// SaveData.
    /// </summary>
    public bool AddMoney(int moneyAdd)
    {
        if (mMoney + moneyAdd >= 0)
        {
            mMoney += moneyAdd;
            if(moneyAdd < 0)
                OOAudioPlayer.Instance.PlaySound("Sound_Buy_Item");
            return true;
        }
        return false;
    }

    public bool AddMoneyNoSound(int moneyAdd)
    {
        if (mMoney + moneyAdd >= 0)
        {
            mMoney += moneyAdd;
            return true;
        }
        return false;
    }

    public void AddEgg(OEgg egg)
    {
        mSceneEggList.Add(egg);
    }

    public void RemoveEgg(OEgg egg)
    {
        mSceneEggList.Remove(egg);
    }


    public void AddMonster(OMonster monster)
    {
        mSceneMonsterList.Add(monster);
    }

    public void RemoveMonster(OMonster monster)
    {
        mSceneMonsterList.Remove(monster);
    }

    public int GetMonsterCount(int monsterID)
    {
        int monsterCount = 0;
        foreach (var mon in mSceneMonsterList)
        {
            if (mon.mMonsterID == monsterID)
                monsterCount++;
        }
        return monsterCount;
    }

    /// <summary>
    /// Counts monsters of type 2; MonsterEggLogic allows a special hatch only while fewer than
    /// three exist.
    /// </summary>
    public int GetSpecialMonsterCount()
    {
        int monsterCount = 0;
        foreach (var mon in mSceneMonsterList)
        {
            if (mon.GetMonsterData().mMonsterType == 2)
                monsterCount++;
        }
        return monsterCount;
    }

    /// <summary>
    /// Checks monster IDs 1 through 110 and returns, in ascending order, those collected at least
    /// once.
    /// </summary>
    public int[] GetCollectMonsterList()
    {
        List<int> menuList = new List<int>();
        for(int i=1;i<111;i++)
        {
            if(GetMonsterCollectCount(i)>0)
                menuList.Add(i);
        }
        return menuList.ToArray();
    }



    

    #region 网络


    /// <summary>
    /// Server data held as hashtables keyed by field name.
    /// </summary>
    public List<Hashtable> mNet_MailList = new List<Hashtable>();
    public List<Hashtable> mNet_ShareList = new List<Hashtable>();
    public List<Hashtable> mNet_FriendList = new List<Hashtable>();
    public Hashtable mNet_HeadList = new Hashtable();

    /// <summary>
    /// Searches the friend list in order by "player_openid" and returns "???" when no entry
    /// matches.
    /// </summary>
    public string GetFriendName(string friendOpenID)
    {
        foreach (Hashtable net_Friend in mNet_FriendList)
        {
            if ((string)net_Friend["player_openid"] == friendOpenID)
            {
                return (string)net_Friend["player_name"];
            }
        }

        return "???";
    }
    #endregion


}
