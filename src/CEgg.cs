/*
 * Plain data record for one egg type from the tables: ID, special rate, hatch time, price and
 * level.
 */
using UnityEngine;

public class CEgg {
	
	//蛋的資料ID
	public int mEggID;

    //fix = 1,更過就rare=1
    public float mSpecialRare;
	
	//孵化時間
	public int mBreakTime;
	
	//蛋的價格
	public int mPrice;

    //蛋的等級
    public int mEggLevel;
}
