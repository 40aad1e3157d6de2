/*
 * Runtime egg instance with a unique ID, an egg type, generation, mother, a nutrition counter and
 * a JSON property bag. GetProperty decodes the bag into a new Hashtable on each call. Edits to
 * that table are lost unless they are encoded back into mPropertyJson, as SetBornTime does.
 */
using UnityEngine;
using System.Collections;
using System;
public class OEgg {

    public string mUDID;
	
	//資料ID
	public int mEggID;
	
	//世代
	public int mGeneration;
	
	//母親
	public int mMotherID;

    //營養值
    public int mNutrition;

    //狀態
    public string mPropertyJson = "{}";

    public string mPropertyString = string.Empty;
	
	//一秒更新幾次
	public void OnUpdate(int updateSecond){

        // Adds 1 per call whatever updateSecond is, whereas OMonster adds updateSecond.
        mNutrition +=1;
	}
	
    public Hashtable GetProperty()
    {
        Hashtable tempProperty = (Hashtable)MiniJSON.jsonDecode(mPropertyJson);
        // When decoding yields null the caller still gets an empty table.
        if (tempProperty == null)
        {
            tempProperty = new Hashtable();
        }
        return tempProperty;
    }


    public void SetBornTime()
    {
        if (mPropertyJson == null)
        {
            mPropertyJson = "{}";
        }
        Hashtable tempProperty = (Hashtable)MiniJSON.jsonDecode(mPropertyJson);
        if (tempProperty == null)
        {
            tempProperty = new Hashtable();
        }
        // "Born" is today's date in the local short-date format, so its text depends on the device
        // culture.
        tempProperty["Born"] = System.DateTime.Now.ToShortDateString();
        // Existing keys are kept; only Born is overwritten.
        mPropertyJson = MiniJSON.jsonEncode(tempProperty);
    }
}
