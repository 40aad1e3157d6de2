/*
 * Holds one merge recipe: a key, the raw condition text, a condition table and a target ID packed
 * from three source IDs.
 */
using UnityEngine;
using System.Collections;

public class CMerge{
	
    public string mMergeKey;

    //融合條件的計算矩陣
    public string mMergeConditionsString;
    
	//融合條件
	public Hashtable mMergeConditionsHash;

	//融合目標 TargetID = (Merge1*100000)+(Merge2*1000)+(Merge3)
	public int mMergeTarget;
	
	public void FillMergeConditions(string stringConditions){
        // Only the raw text is stored; mMergeConditionsHash is not filled by this method.
        mMergeConditionsString = stringConditions;
	}
}
