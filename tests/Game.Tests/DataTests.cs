/*
 * These tests cover the data layer: saving and reloading through GameDataCenter, string and game
 * tables through OStringTable and TableManager, and which creatures CMonsterManager lets spawn and
 * how it picks them at random. They also check the money, food and collection counters, capacity,
 * water-driven growth and the MiniJson extension methods. Each test begins from a fresh game, with
 * 500 money and the tutorial on. Restart reloads the game from whatever has been saved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class DataTests : GameTest
{
    /// <summary>
    /// These re-read Instance on every use, so after Restart the tests always reach the current
    /// singletons.
    /// </summary>
    static GameDataCenter Center { get { return GameDataCenter.Instance; } }
    static CMonsterManager Manager { get { return CMonsterManager.Instance; } }

    /// <summary>
    /// Each id adds a separate creature built by GetMonster, so a repeated id adds several
    /// creatures of that kind.
    /// </summary>
    void AddMonsters(params int[] ids)
    {
        foreach (int id in ids) Center.AddMonster(Manager.GetMonster(id));
    }

    [Fact]
    public void SaveIsEncryptedWithItsHashAndAFreshStartReadsItBack()
    {
        // The tutorial must be off, because SaveData writes nothing during it, as
        // NothingIsSavedDuringTheTutorial shows.
        Center.IsGameHelp = false;
        Center.mLevel = 3;
        Center.mMoney = 777;
        Center.mExperience = 42;
        Center.SetTheme(2);
        Center.mLastRefresh = new DateTime(2026, 1, 2, 3, 4, 5);
        AddMonsters(4);
        Center.AddEgg(new OEgg { mUDID = "egg", mEggID = 6, mMotherID = 4 });
        Center.SaveData();

        string saved = OOFormTools.ReadFileText(Center.mSavePath);
        // Field names do not appear in the saved text, and the MD5 of that text is kept in
        // PlayerPrefs under SaveFileMD5.
        Assert.DoesNotContain("mMoney", saved);
        Assert.Equal(DeHack.MD5(saved), PlayerPrefs.GetString("SaveFileMD5"));

        Restart();
        Assert.Equal(3, Center.mLevel);
        Assert.Equal(777, Center.mMoney);
        Assert.Equal(42, Center.mExperience);
        Assert.Equal(2, Center.mTheme);
        Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5), Center.mLastRefresh);
        Assert.Equal(4, Center.mSceneMonsterList.Single().mMonsterID);
        Assert.Equal(6, Center.mSceneEggList.Single().mEggID);
        // Loading leaves a backup at mCopySavePath; the next test relies on it.
        Assert.True(File.Exists(Center.mCopySavePath));
    }

    [Fact]
    public void AnEditedSaveFallsBackToTheBackupAndThenToTheNewGame()
    {
        Center.IsGameHelp = false;
        Center.mMoney = 900;
        Center.SaveData();
        Restart();
        // After this edit, the main save no longer matches its stored hash, so the backup is
        // loaded and the 900 money comes back.
        File.WriteAllText(Center.mSavePath, "edited");
        Restart();
        Assert.Equal(900, Center.mMoney);

        // With both files edited, neither can be used, and the game starts anew: 500 money and the
        // tutorial on.
        File.WriteAllText(Center.mSavePath, "edited");
        File.WriteAllText(Center.mCopySavePath, "edited");
        Restart();
        Assert.Equal(500, Center.mMoney);
        Assert.True(Center.IsGameHelp);
    }

    [Fact]
    public void NothingIsSavedDuringTheTutorial()
    {
        Assert.True(Center.IsGameHelp);
        Center.mMoney = 1;
        Center.SaveData();
        Assert.False(File.Exists(Center.mSavePath));
        Restart();
        Assert.Equal(500, Center.mMoney);
    }

    [Fact]
    public void StringsComeFromTheTableAndMultiLanguageItemsBreakLines()
    {
        Assert.Equal("确定", OStringTable.GetString("Tips_OK"));
        // An unknown key gives an empty string, not null and not the key itself.
        Assert.Equal("", OStringTable.GetString("No_Such_Key"));
        GUIMultiLanguageItem item = Scenes.Add<GUIMultiLanguageItem>("Item", null);
        item.gameObject.AddComponent<UILabel>();
        item.mType = EMultiLanguageItem.Text;
        item.mKey = "Help_1";
        Run(Program.Step);
        // After one step, the label shows the table text for Help_1 split over two lines.
        Assert.Equal("教学第1步\n点这里", item.GetComponent<UILabel>().text);
    }

    [Fact]
    public void TablesGivePricesEggsCreaturesMergesThemesTalksAndShows()
    {
        Assert.Equal(30, TableManager.GetPrice("Food_3"));
        Assert.Equal(0, TableManager.GetPrice("Nothing"));
        CEgg egg = TableManager.GetEggData(8);
        // Boxing the four fields into one object array checks them in a single assert. An egg id
        // missing from the table gives null, and an unknown price gives 0.
        Assert.Equal(new object[] { 0.8f, 40, 80, 8 }, new object[] { egg.mSpecialRare, egg.mBreakTime, egg.mPrice, egg.mEggLevel });
        Assert.Null(TableManager.GetEggData(9));

        CMonster dragon = TableManager.GetMonsterData(5);
        Assert.Equal("小龙", dragon.mName);
        Assert.Equal(2, dragon.mMonsterType);
        Assert.Equal("1_2&2_1", dragon.mConditionsHash["Sprite"]);
        CMonster tree = TableManager.GetMonsterData(4);
        Assert.Equal(new[] { "Forest", "Fire" }, tree.mEnvironmentList);
        // mLayEggList maps an egg id to its weight; creature 4 lays eggs 1 and 4, with weight 1
        // each.
        Assert.Equal(new Dictionary<int, float> { { 1, 1f }, { 4, 1f } }, tree.mLayEggList);
        Assert.Equal(3, tree.mMonsterLevel);
        Assert.Null(TableManager.GetMonsterData(99));

        Assert.Equal(7, TableManager.GetMergeData("1_1").mMergeTarget);
        Assert.Equal("A", TableManager.GetMergeData("1_2").mMergeConditionsString);
        CTheme theme = TableManager.GetThemeInfo(3);
        Assert.Equal("_Fire_", theme.mThemeEnvironment);
        Assert.Equal("场景3", theme.mThemeInfo);
        Assert.Contains(TableManager.GetTalk(), new[] { "今天天气真好", "我饿了", "陪我玩吧" });
        TableManager.ReadShowData();
        // The show tables are loaded only when ReadShowData is called.
        Assert.Equal(6, TableManager.mShowNormal.mRowCount);
        Assert.Equal(5, TableManager.mShowSpecial.GetInt(0, 1));
    }

    [Fact]
    public void SatisfiedCreaturesFollowLevelThemeAndNeededCreatures()
    {
        Center.SetTheme(1);
        Manager.RefreshAllSatisfiedMonster();
        // Theme 1 at the starting level allows normal creatures 1, 2, 3 and 7, and no special
        // ones.
        Assert.Equal(new[] { 1, 2, 3, 7 }, Manager.mSatisfiedNormalMonster.Select(m => m.mMonsterID));
        Assert.Empty(Manager.mSatisfiedSpecialMonster);

        // Two of creature 1 and one of creature 2, together with level 3 and theme 2, make special
        // creature 5 available; among the normal ones, 4 takes the place of 2.
        AddMonsters(1, 1, 2);
        Center.mLevel = 3;
        Center.SetTheme(2);
        Manager.RefreshAllSatisfiedMonster();
        Assert.Equal(new[] { 1, 3, 4, 7 }, Manager.mSatisfiedNormalMonster.Select(m => m.mMonsterID));
        Assert.Equal(new[] { 5 }, Manager.mSatisfiedSpecialMonster.Select(m => m.mMonsterID));
    }

    [Fact]
    public void TimeWindowsAndSetTimeAndSetThemeChooseWhatMaySpawn()
    {
        CMonster bat = TableManager.GetMonsterData(3);
        // Creature 3 is allowed at hour 19 but not at hour 10. SetTheme and SetTime rebuild both
        // lists themselves, with no call to RefreshAllSatisfiedMonster.
        Manager.mSetHour = 19;
        Assert.True(bat.IsConditionSatisfied());
        Manager.SetTheme(3);
        Assert.Equal(new[] { 1, 3, 4, 7 }, Manager.mSatisfiedNormalMonster.Select(m => m.mMonsterID));
        Manager.mSetHour = 10;
        Assert.False(bat.IsConditionSatisfied());
        // SetTime copies both the hour and the minute. At 10:30 creature 3 drops out, and theme 3
        // also allows specials 5 and 6.
        Manager.SetTime(new DateTime(2026, 1, 1, 10, 30, 0));
        Assert.Equal(30, Manager.mSetMinute);
        Assert.Equal(new[] { 1, 4, 7 }, Manager.mSatisfiedNormalMonster.Select(m => m.mMonsterID));
        Assert.Equal(new[] { 5, 6 }, Manager.mSatisfiedSpecialMonster.Select(m => m.mMonsterID));
        Manager.SetTheme(1);
        Assert.Equal(new[] { 1, 2, 7 }, Manager.mSatisfiedNormalMonster.Select(m => m.mMonsterID));
    }

    [Fact]
    public void RandomCreaturesFollowRarityTheMothersChanceAndTheLevelsRolls()
    {
        // A fixed seed makes the 200 draws repeatable. Creature 7 is on the allowed list, yet
        // plain draws never return it.
        UnityEngine.Random.seed = 7;
        Center.SetTheme(1);
        Manager.RefreshAllSatisfiedMonster();
        int[] plain = Enumerable.Range(0, 200).Select(_ => Manager.GetRandomNormalMonster().mMonsterID).ToArray();
        Assert.Equal(new[] { 1, 2, 3 }, plain.Distinct().OrderBy(i => i));
        Assert.True(plain.Count(i => i == 1) > plain.Count(i => i == 2));

        // With 7 as the first argument, about half of 200 draws (60 to 140) are creature 7. With
        // 0, none are. A second argument of 50 makes every draw creature 3.
        int[] fromMother = Enumerable.Range(0, 200).Select(_ => Manager.GetRandomNormalMonster(7, 1).mMonsterID).ToArray();
        Assert.InRange(fromMother.Count(i => i == 7), 60, 140);
        Assert.DoesNotContain(7, Enumerable.Range(0, 200).Select(_ => Manager.GetRandomNormalMonster(0, 1).mMonsterID));
        Assert.All(Enumerable.Range(0, 50).Select(_ => Manager.GetRandomNormalMonster(0, 50).mMonsterID), id => Assert.Equal(3, id));
    }

    [Fact]
    public void SpecialCreaturesFallBackToNormalAndEggsFollowLayWeights()
    {
        UnityEngine.Random.seed = 11;
        Center.SetTheme(1);
        Manager.RefreshAllSatisfiedMonster();
        // With no special creature allowed, the special draw falls back to a normal one.
        Assert.Contains(Manager.GetRandomSpecialMonster().mMonsterID, new[] { 1, 2, 3 });
        AddMonsters(1, 1, 2);
        Manager.RefreshAllSatisfiedMonster();
        int[] special = Enumerable.Range(0, 200).Select(_ => Manager.GetRandomSpecialMonster().mMonsterID).ToArray();
        // Once 5 is allowed, about half the special draws are 5, and the rest fall back to normal
        // creatures 1 to 3.
        Assert.InRange(special.Count(i => i == 5), 60, 140);
        Assert.All(special, id => Assert.Contains(id, new[] { 1, 2, 3, 5 }));

        // Creature 1's lay weights give only eggs 1 and 2, with egg 1 in 60 to 90 percent of draws
        // (120 to 180 of 200).
        int[] eggs = Enumerable.Range(0, 200).Select(_ => Manager.GetRandomEgg(TableManager.GetMonsterData(1)).mEggID).ToArray();
        Assert.Equal(new[] { 1, 2 }, eggs.Distinct().OrderBy(i => i));
        Assert.InRange(eggs.Count(i => i == 1), 120, 180);
    }

    [Fact]
    public void MoneyAndFoodNeverGoNegativeAndCollectionsCount()
    {
        // Starting from 500, taking 501 is refused and taking 100 is allowed, with the buy sound
        // playing on the first SE player. From 400, taking 401 is refused, and adding 50 leaves
        // 450.
        Assert.False(Center.AddMoney(-501));
        Assert.True(Center.AddMoney(-100));
        Assert.Equal("Sound_Buy_Item", OOAudioPlayer.Instance.SEPlayers[0].clip.name);
        Assert.False(Center.AddMoneyNoSound(-401));
        Assert.True(Center.AddMoneyNoSound(50));
        Assert.Equal(450, Center.mMoney);

        // Food cannot go below zero, but it may be brought down to exactly zero.
        Assert.False(Center.AddFoodCount(2, -1));
        Assert.True(Center.AddFoodCount(2, 10));
        Assert.True(Center.AddFoodCount(2, -10));
        Assert.Equal(0, Center.GetFoodCount(2));

        // Collect counts and open flags are kept per creature id. The list comes back ordered by
        // id, even though 6 was added first.
        Center.AddMonsterCollectCount(6);
        Center.AddMonsterCollectCount(6);
        Center.AddMonsterCollectCount(3);
        Center.SetMonsterCollectOpen(6);
        Assert.Equal(2, Center.GetMonsterCollectCount(6));
        Assert.Equal(1, Center.GetMonsterCollectOpen(6));
        Assert.Equal(0, Center.GetMonsterCollectOpen(3));
        Assert.Equal(new[] { 3, 6 }, Center.GetCollectMonsterList());
    }

    [Fact]
    public void CapacityCountsEggsAndCreaturesAndFullNeedsGrownCreatures()
    {
        Assert.True(Center.IsEmpty());
        // The cap is 12 at level 1, 15 at level 35 and 20 at level 100.
        Assert.Equal(12, Center.mMaxMonsters);
        Center.mLevel = 35;
        Assert.Equal(15, Center.mMaxMonsters);
        Center.mLevel = 100;
        Assert.Equal(20, Center.mMaxMonsters);
        Center.mLevel = 1;
        for (int i = 0; i < 11; i++) AddMonsters(1);
        Center.AddEgg(new OEgg { mEggID = 1 });
        // Eleven creatures plus one egg fill the 12 places, so CanAddNew is false. IsFull stays
        // false until every creature reaches level 10; having too many is not enough.
        Assert.False(Center.CanAddNew());
        Assert.False(Center.IsFull());
        AddMonsters(1);
        Assert.False(Center.IsFull());
        foreach (OMonster m in Center.mSceneMonsterList) m.mLevel = 10;
        Assert.True(Center.IsFull());
        Assert.False(Center.IsEmpty());
    }

    [Fact]
    public void WaterTimeDrivesGrowthAndTheClockNeverMovesBack()
    {
        AddMonsters(1);
        OMonster monster = Center.mSceneMonsterList[0];
        // With no water used yet, the water time is not positive, and UpdateMonster gives no
        // nutrition.
        Assert.True(Center.GetWaterTime() <= 0);
        Center.UpdateMonster(5);
        Assert.Equal(0, monster.mNutrition);

        Center.mUseWaterTime = DateTime.Now.AddSeconds(-100);
        // Water used 100 s ago leaves 799 to 800 s, so a watering lasts 900 s. With the last
        // refresh 300 s after watering, 900 - 300 = 600 s remain.
        Assert.InRange(Center.GetWaterTime(), 799, 800);
        Center.mLastRefresh = Center.mUseWaterTime.AddSeconds(300);
        Assert.Equal(600, Center.GetLessWaterTime());
        Center.UpdateMonster(5);
        Assert.Equal(5, monster.mNutrition);

        DateTime last = Center.mLastRefresh;
        // A refresh time earlier than mLastRefresh is ignored, so the clock never moves back; a
        // later one is taken.
        Center.RefreshMonsters(last.AddSeconds(-10));
        Assert.Equal(last, Center.mLastRefresh);
        Center.RefreshMonsters(last.AddSeconds(10));
        Assert.Equal(last.AddSeconds(10), Center.mLastRefresh);
    }

    [Fact]
    public void MiniJsonExtensionsRoundTripATableAndAList()
    {
        Hashtable table = new Hashtable { { "name", "egg" }, { "count", 3 }, { "list", new ArrayList { 1, "two" } } };
        Hashtable back = table.toJson().hashtableFromJson();
        Assert.Equal("egg", back["name"]);
        // MiniJson returns every number as a double, including those inside lists. Text that is
        // not JSON gives null.
        Assert.Equal(3.0, back["count"]);
        Assert.Equal(new ArrayList { 1.0, "two" }, back["list"]);
        Assert.Equal("{\"a\":\"b\"}", new Dictionary<string, string> { { "a", "b" } }.toJson());
        Assert.Equal(new ArrayList { true, null }, "[true,null]".arrayListFromJson());
        Assert.Null("not json".hashtableFromJson());
    }
}
