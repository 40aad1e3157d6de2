/*
 * These tests run the DemoTest scene, whose buttons spawn, clear and merge DemoMonster objects and
 * change the clock and the theme. Its labels show the time, the ids that may spawn and the theme,
 * all driven by CMonsterManager. Each test restarts into that scene, and most fix Random.seed so
 * that the spawns can be repeated.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DemoTests : GameTest
{
    /// <summary>
    /// The component is looked up anew on each use, because clearing and restarting replace scene
    /// objects.
    /// </summary>
    DemoTest Demo { get { return Find("DemoTest").GetComponent<DemoTest>(); } }
    static string Text(string path) { return Find(path).GetComponent<UILabel>().text; }
    /// <summary>
    /// This finds every live DemoMonster in the scene, whether spawned one by one or by merging.
    /// </summary>
    static DemoMonster[] Monsters() { return UnityEngine.Object.FindObjectsOfType(typeof(DemoMonster)).Cast<DemoMonster>().ToArray(); }

    public DemoTests() { Restart("DemoTest"); }

    [Fact]
    public void TheTickShowsTheClockWhatMaySpawnAndTheTheme()
    {
        CMonsterManager manager = CMonsterManager.Instance;
        manager.SetTheme(1);
        // Running 0.6 s lets the periodic label update happen. The time shows as hour:minute with
        // no padding, and each allowed id is followed by an underscore.
        Run(0.6f);
        Assert.Equal(manager.mSetHour + ":" + manager.mSetMinute, Text("Label_Time"));
        Assert.Equal(string.Concat(manager.mSatisfiedNormalMonster.Select(m => m.mMonsterID + "_")), Text("Label_CanPopMonster"));
        Assert.Equal("Theme-1", Text("Label_Theme"));
    }

    [Fact]
    public void SpawningFollowsRarityFifteenComeOverTimeAndClearRemovesAll()
    {
        UnityEngine.Random.seed = 5;
        // At hour 10 with theme 1, only creatures 1 and 2 spawn, with 1 the more common. The total
        // label includes id:count for creature 1.
        CMonsterManager.Instance.mSetHour = 10;
        CMonsterManager.Instance.SetTheme(1);
        for (int i = 0; i < 60; i++) Click("IBtn_AddNormalRandom");
        int[] ids = Monsters().Select(m => m.mMonsterID).ToArray();
        Assert.Equal(60, ids.Length);
        Assert.Equal(new[] { 1, 2 }, ids.Distinct().OrderBy(i => i));
        Assert.True(ids.Count(i => i == 1) > ids.Count(i => i == 2));
        Assert.Contains("1:" + ids.Count(i => i == 1), Text("Label_TotalMonster"));

        Click("IBtn_OnClearMonster");
        Assert.Empty(Monsters());
        Assert.Equal("", Text("Label_TotalMonster"));
        // Add15 spreads its spawns over time: 4 to 7 are in after 0.5 s, and all 15 by 1.7 s.
        Click("IBtn_OnAdd15");
        Run(0.5f);
        Assert.InRange(Monsters().Length, 4, 7);
        Run(1.2f);
        Assert.Equal(15, Monsters().Length);
    }

    [Fact]
    public void ClockAndThemeButtonsChangeWhatMaySpawnAndTheThemeWrapsAfterFive()
    {
        CMonsterManager manager = CMonsterManager.Instance;
        manager.SetTheme(1);
        manager.mSetHour = 17;
        Run(0.6f);
        // Creature 3 is missing at hour 17 and appears at 18. Subtracting an hour removes it
        // again.
        Assert.DoesNotContain("3_", Text("Label_CanPopMonster"));
        Click("IBtn_AddTime");
        Run(0.6f);
        Assert.Equal(18, manager.mSetHour);
        Assert.Contains("3_", Text("Label_CanPopMonster"));
        Click("IBtn_SubTime");
        Run(0.6f);
        Assert.DoesNotContain("3_", Text("Label_CanPopMonster"));

        Click("IBtn_AddTheme");
        Assert.Equal("Theme-2", Text("Label_Theme"));
        // Theme 2 allows 1, 4 and 7 at this clock. The theme counts up to 5, and the next click
        // wraps it to 1.
        Assert.Equal("1_4_7_", Text("Label_CanPopMonster"));
        for (int i = 0; i < 3; i++) Click("IBtn_AddTheme");
        Assert.Equal("Theme-5", Text("Label_Theme"));
        Click("IBtn_AddTheme");
        Assert.Equal("Theme-1", Text("Label_Theme"));
    }

    [Fact]
    public void TwoGrownCreaturesOfAMergePairMergeIntoTheTarget()
    {
        UnityEngine.Random.seed = 9;
        // Creatures 1 and 2 placed together at scale 1.9 stay apart, because they form no merge
        // pair. Two of creature 1 merge into a single creature 7, which gets a red label.
        DemoMonster a = Demo.CreateMonster(1), b = Demo.CreateMonster(2);
        foreach (DemoMonster m in new[] { a, b })
        {
            m.transform.localPosition = Vector3.zero;
            m.transform.localScale = new Vector3(1.9f, 1.9f, 1);
        }
        Run(1);
        Assert.Equal(new[] { 1, 2 }, Monsters().Select(m => m.mMonsterID).OrderBy(i => i));

        Click("IBtn_OnClearMonster");
        Run(Program.Step);
        a = Demo.CreateMonster(1);
        b = Demo.CreateMonster(1);
        foreach (DemoMonster m in new[] { a, b })
        {
            m.transform.localPosition = Vector3.zero;
            m.transform.localScale = new Vector3(1.9f, 1.9f, 1);
        }
        Run(1);
        DemoMonster merged = Monsters().Single();
        Assert.Equal(7, merged.mMonsterID);
        Assert.Equal("7", merged.Label_ID.text);
        Assert.Equal(Color.red, merged.Label_ID.color);
        // Both originals are used up by the merge, so 7 and 1 together count exactly one.
        Assert.Equal(1, Demo.GetMonsterCount(7) + Demo.GetMonsterCount(1));

        Click("IBtn_OnClearMonster");
        Run(Program.Step);
        foreach (DemoMonster m in new[] { Demo.CreateMonster(1), Demo.CreateMonster(1) })
        {
            // These two start at scale 1.5 wherever they were created, and still merge into 7
            // within 150 s.
            m.transform.localScale = new Vector3(1.5f, 1.5f, 1);
        }
        Run(150);
        Assert.Equal(7, Monsters().Single().mMonsterID);
    }

    [Fact]
    public void AClickOnCrazy3TestRunsItsSeededSearchAndEnds()
    {
        UnityEngine.Random.seed = 42;
        // A press at (320, 910) for one step runs the search, which ends by leaving Random.seed at
        // 1.
        Host.SetMouse(true, 320, 910);
        Run(Program.Step);
        Assert.Equal(1, UnityEngine.Random.seed);
    }
}
