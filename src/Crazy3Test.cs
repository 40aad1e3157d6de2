/*
 * Simulates a dice-code puzzle: each turn rolls three six-sided dice, sorts them and joins them
 * into a three-digit string. On a left click, Update seeds the generator and rolls until the codes
 * in mPassCode appear one after another, counting the turns that broke the sequence and keeping
 * the lowest count with its seed.
 */
using UnityEngine;

public class Crazy3Test : MonoBehaviour
{
    string[] mPassCode = { "223", "235" };

    string GetRandomCode()
    {
        int[] a = GetRandomCodeList();
        // Digits come from the sorted list, so rolls 5, 2, 3 give "235".
        return a[0].ToString() + a[1].ToString() + a[2].ToString();
    }
    int[] GetRandomCodeList()
    {
        int[] a = new int[3];
        a[0] = UnityEngine.Random.Range(1, 7);
        a[1] = UnityEngine.Random.Range(1, 7);
        a[2] = UnityEngine.Random.Range(1, 7);

        // Swaps any later smaller value forward, leaving the three values in ascending order.
        for (int i = 0; i < 3; i++)
        {
            for (int j = i; j < 3; j++)
            {
                if (a[i] > a[j])
                {
                    int t = a[i];
                    a[i] = a[j];
                    a[j] = t;
                }
            }
        }

        return a;
    }

    void Start()
    {
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            int iLastMinCount = 99999;
            int iLastMinSeed = 0;
            // Only seed 1 is tried, and a fixed seed makes the roll sequence and the count repeat.
            for (int iSeed = 1; iSeed < 2; iSeed++)
            {
                UnityEngine.Random.seed = iSeed;
                int iPassID = 0;
                int iTurnCount = 0;
                while (iPassID < mPassCode.Length)
                {
                    string sCode = GetRandomCode();
                    if (sCode == mPassCode[iPassID])
                    {
                        iPassID++;
                    }
                    else
                    {
                        // A miss restarts at the first code, and the missed roll is not checked
                        // against it.
                        iPassID = 0;
                        iTurnCount++;
                    }
                }
                if (iTurnCount < iLastMinCount)
                {
                    iLastMinCount = iTurnCount;
                    iLastMinSeed = iSeed;
                }
            }
        }
    }
}
