/*
 * Runs a monster-spawning test scene. Every half second it refreshes the clock and labels. It
 * spawns monsters weighted by rarity from the set CMonsterManager currently allows, and it keeps
 * the live DemoMonster list that monsters query during merges. mMonsterCount tallies spawns per ID
 * for display, while GetMonsterCount counts the live list, so the two can differ after merges.
 * Button handlers change the hour and theme, add 15 monsters or clear everything.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DemoTest : MonoBehaviour {
    public UILabel Label_Time;
    public UILabel Label_CanPopMonster;
    public UILabel Label_TotalMonster;
    public UILabel Label_Theme;
    public Transform Panel_Parent;
    List<DemoMonster> mMonsterList = new List<DemoMonster>();
    Dictionary<int, int> mMonsterCount = new Dictionary<int, int>();


	void Start () 
    {
        GameDataCenter gdc = GameDataCenter.Instance;

        CMonster mon = TableManager.GetMonsterData(2);

        // The first tick runs at once, then one follows every 0.5 seconds.
        InvokeRepeating("UpdateTick", 0, 0.5f);
        
	}

    void UpdateTick()
    {
        CMonsterManager.Instance.SetTime(System.DateTime.Now);
        UpdateUI();
    }

    void UpdateUI()
    {
        // Minutes are not zero-padded, so 9:05 shows as "9:5".
        Label_Time.text = CMonsterManager.Instance.mSetHour.ToString() + ":" + CMonsterManager.Instance.mSetMinute.ToString();

        string s = string.Empty;
        CMonster[] monsterList = CMonsterManager.Instance.mSatisfiedNormalMonster;
        foreach (var monster in monsterList)
        {
            // IDs 1 and 4 give "1_4_", with the trailing separator included.
            s += monster.mMonsterID.ToString() + "_";
        }

        Label_CanPopMonster.text = s;
        Label_TotalMonster.text = string.Empty;
        foreach (var monsterID in mMonsterCount.Keys)
        {
            Label_TotalMonster.text += monsterID.ToString() + ":" + mMonsterCount[monsterID].ToString() + "\n";
        }

        Label_Theme.text = "Theme-" + CMonsterManager.Instance.mSetTheme.ToString();
    }

	void Update () 
    {
	
	}

    void OnGUI()
    {
    }

    public DemoMonster CreateMonster(int monsterID)
    {
        GameObject monsterObject = (GameObject)Resources.Load("MonsterAnimation");
        GameObject monsterChild = (GameObject)Instantiate(monsterObject);
        monsterChild.transform.parent = Panel_Parent;
        monsterChild.transform.localScale = Vector3.one;
        // Integer Range gives a position in -200..199 on each axis.
        monsterChild.transform.localPosition = new Vector3(UnityEngine.Random.Range(-200, 200), UnityEngine.Random.Range(-200, 200), 0);
        DemoMonster monster = monsterChild.GetComponent<DemoMonster>();

        monster.mManager = this;
        // mManager is set first so the monster can call back during collisions.
        monster.SetMonster(monsterID);


        if (mMonsterCount.ContainsKey(monster.mMonsterID))
        {
            mMonsterCount[monster.mMonsterID]++;
        }
        else
        {
            mMonsterCount[monster.mMonsterID] = 1;
        }

        AddMonsterToList(monster);

        return monster;
    }

    public void AddNormalRandom()
    {
        CMonster[] satisfiedNormalMonster = CMonsterManager.Instance.mSatisfiedNormalMonster;
        float rareTotalCount = 0;
        foreach (var monster in satisfiedNormalMonster)
        {
            rareTotalCount += monster.mRare;
        }
        // Weighted pick: weights 1 and 3 give a total of 4, and r = 2.5 passes the running sum 1
        // and stops at 4, picking the second. Float Range can return the total itself, which the
        // <= still catches. With no eligible monsters the total is 0 and nothing is created.
        float r = UnityEngine.Random.Range(0, rareTotalCount);
        float rareCount = 0;
        foreach (var monster in satisfiedNormalMonster)
        {
            rareCount += monster.mRare;
            if ( r <= rareCount)
            {
                CreateMonster(monster.mMonsterID);
                UpdateUI();
                return;
            }
        }
    }

    public void AddMonsterToList(DemoMonster monster)
    {
        mMonsterList.Add(monster);
    }
    public void DeleteMonsterFromList(DemoMonster monster)
    {
        mMonsterList.Remove(monster);
    }

    public int GetMonsterCount(int monsterID)
    {
        int count = 0;
        foreach (var monster in mMonsterList)
        {
            if (monster.mMonsterID == monsterID)
            {
                count++;
            }
        }
        return count;
    }

    public void CreateTips(Vector3 position,string tipsString)
    {
        GameObject monsterObject = (GameObject)Resources.Load("Label_Tips");
        GameObject monsterChild = (GameObject)Instantiate(monsterObject);
        monsterChild.transform.parent = Panel_Parent;
        monsterChild.transform.localScale = Vector3.one;
        monsterChild.transform.localPosition = position;

        monsterChild.GetComponent<UILabel>().text = tipsString;
        // The tip removes itself after one second.
        Destroy(monsterChild, 1);
    }

    public void AddSpecialRandom()
    {
    }

    public void OnAdd15()
    {
        StartCoroutine(CreateMonster15());
    }

    IEnumerator CreateMonster15()
    {
        for (int i = 0; i < 15; i++)
        {
            AddNormalRandom();
            // Spaces the 15 attempts 0.1 seconds apart; any attempt may create nothing if no
            // monster is eligible.
            yield return new WaitForSeconds(0.1f);
        }
    }

    public void OnClearMonster()
    {
        foreach (var monster in mMonsterList)
        {
            Destroy(monster.gameObject);
        }
        // Both collections are emptied, so the list and the totals start again from zero.
        mMonsterList.Clear();
        mMonsterCount.Clear();
        UpdateUI();
    }

    public void AddTime()
    {
        CMonsterManager.Instance.mSetHour++;
        UpdateUI();
    }

    public void SubTime()
    {
        CMonsterManager.Instance.mSetHour--;
        UpdateUI();
    }

    public void AddTheme()
    {
        // Cycles the theme from 1 to 5; any value of 5 or more wraps to 1.
        if (CMonsterManager.Instance.mSetTheme >= 5)
        {
            CMonsterManager.Instance.SetTheme(1);
        }
        else
        {
            CMonsterManager.Instance.SetTheme(CMonsterManager.Instance.mSetTheme + 1);
        }
        UpdateUI();
    }
}
