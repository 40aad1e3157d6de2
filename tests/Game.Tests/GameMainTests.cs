/*
 * Drives the main game screen end to end through the shared MainTest helpers and asserts on the
 * scene objects and the GameDataCenter state they change. Each test sets data such as water,
 * creatures or eggs on Center first, enters the game, then clicks buttons, presses objects or runs
 * time forward. The order matters: Center changes made before EnterGame are what the screen loads,
 * while changes made afterwards must be picked up by the running tick. Restart is used to check
 * that options, money and saves survive a new boot.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameMainTests : MainTest
{
    [Fact]
    public void TitleOptionsToggleAndAreKeptAndEnteringStopsTheMusic()
    {
        // The title component is fetched once and kept, so later checks read the same sprites
        // after the options panel opens and closes.
        GUITitle title = Find("UITitle").GetComponent<GUITitle>();
        Click("IBtn_Option");
        // The options panel animates open, so positions are only checked after a short run.
        Run(0.2f);
        Assert.Equal(new Vector3(-60, 120, 1), title.Spr_Music.transform.localPosition);
        Assert.Equal(new Vector3(-144, 0, 0), title.Spr_Sound.transform.localPosition);
        Click("IBtn_Music");
        Click("IBtn_Sound");
        // One click on each button turns it off: the music sprite swaps to its off image and the
        // sound cross mark becomes fully visible.
        Assert.Equal("The main interface_Music_off", title.Spr_Music.spriteName);
        Assert.Equal(1f, title.Spr_Sound_X.alpha);
        Click("IBtn_Option");
        Run(0.2f);
        Assert.False(title.Spr_Music.gameObject.activeSelf);

        // After the restart both volumes are still 0, so the toggles were stored, and entering the
        // game then starts no background clip.
        Restart();
        Assert.Equal(0f, OOAudioPlayer.Instance.MusicVolume);
        Assert.Equal(0f, OOAudioPlayer.Instance.SoundVolume);
        Click("IBtn_Start");
        Run(0.2f);
        Assert.Null(OOAudioPlayer.Instance.BGMPlayer.clip);
        Assert.NotNull(Find("GameMain"));
    }

    [Fact]
    public void TheTickShowsWaterGrowsCreaturesAndSpreadsCatchUpOverFrames()
    {
        // Level 7 with 10 nutrition; the first tick only has to add a little, so the later check
        // allows 1 to 3.
        OMonster monster = AddMonster(7, 10);
        GiveWater(3825);
        // Water started 100 s ago out of 3825 s, so after 1.1 s about 3724 s remain: 1 h 2 min
        // shows as "1:02", and 3724 / 3825 ≈ 0.974 falls in the bar's 0.96–0.98 range.
        Center.mUseWaterTime = DateTime.Now.AddSeconds(-100);
        EnterGame();
        Run(1.1f);
        Assert.Equal("1:02", Main.Label_Tick.text);
        Assert.InRange(Main.Bar_Water.value, 0.96f, 0.98f);
        Assert.False(Main.Sprite_NeedWater_Tips.activeSelf);
        Assert.InRange(monster.mNutrition, 1, 3);

        // Setting the last refresh 40 s back simulates time away from the game; the tick turns it
        // into mPassSecond and the loop waits until that backlog appears.
        Center.mLastRefresh = DateTime.Now.AddSeconds(-40);
        for (int i = 0; i < 40 && Main.mPassSecond == 0; i++) Run(Program.Step);
        Assert.InRange(Main.mPassSecond, 39, 41);
        int nutrition = monster.mNutrition;
        // The backlog is not applied in one frame: one step adds exactly 10 nutrition, and within
        // four more steps mPassSecond is back to 0.
        Run(Program.Step);
        Assert.Equal(nutrition + 10, Center.mSceneMonsterList[0].mNutrition);
        Run(Program.Step * 4);
        Assert.Equal(0, Main.mPassSecond);

        // 150 experience lifts the level from 1 to 2 with a quarter of the next bar filled; money
        // goes from the starting 500 to 600.
        Center.AddExperience(150);
        Center.AddMoney(100);
        // The labels and bar are checked only after 1.6 s, since they are refreshed by the running
        // screen rather than at the moment of the call.
        Run(1.6f);
        Assert.Equal("2", Main.Label_Level.text);
        Assert.Equal(0.25f, Main.Bar_Experience.value);
        Assert.Equal("600", Main.Label_Money.text);

        // DateTime.MinValue means no water at all: the timer reads "00:00", the bar is hidden and
        // the need-water tip appears.
        Center.mUseWaterTime = DateTime.MinValue;
        Run(1.1f);
        Assert.Equal("00:00", Main.Label_Tick.text);
        Assert.Equal(0f, Main.Bar_Water.alpha);
        Assert.True(Main.Sprite_NeedWater_Tips.activeSelf);
    }

    [Fact]
    public void TheStarterEggNeedsWaterAndAnEmptyScene()
    {
        EnterGame();
        // With no water the starter egg is refused with a message, which must be dismissed before
        // the next click.
        Click("IBtn_AddEgg");
        Assert.Equal("请先加营养液", Message);
        ClickOK();
        GiveWater();
        Click("IBtn_AddEgg");
        Assert.Single(Main.mEggList);
        // The starter egg is egg ID 1; a second click while it is in the scene is refused and the
        // scene still holds one egg.
        Assert.Equal(1, Center.mSceneEggList.Single().mEggID);
        Click("IBtn_AddEgg");
        Assert.Equal("场景里已经有蛋了", Message);
        Assert.Single(Center.mSceneEggList);
    }

    [Fact]
    public void AnEggPastItsBreakTimeHatchesIsMarkedOpenAndSaves()
    {
        GiveWater();
        // An egg already holding 6 nutrition is past its break time, so it hatches during the
        // first 0.2 s after entering.
        Center.AddEgg(new OEgg { mEggID = 1, mNutrition = 6 });
        EnterGame();
        Run(0.2f);
        Assert.Empty(Center.mSceneEggList);
        OMonster monster = Center.mSceneMonsterList.Single();
        Assert.Single(Main.mMonsterList);
        // Hatching marks the creature's collection entry as opened and writes the save file.
        Assert.Equal(1, Center.GetMonsterCollectOpen(monster.mMonsterID));
        Assert.True(File.Exists(Center.mSavePath));
    }

    [Fact]
    public void CreaturesLevelUpToTenThenLayEggsUnlessFullAndDieWithoutWater()
    {
        GiveWater();
        // Both creatures get 5 nutrition before entering; the young one rises from level 1 to 2
        // and is drawn at scale 0.7, the grown one goes from 9 to the cap of 10.
        OMonster young = AddMonster(1, 1);
        OMonster grown = AddMonster(1, 9);
        young.mNutrition = 5;
        grown.mNutrition = 5;
        EnterGame();
        Assert.Equal(2, young.mLevel);
        Assert.Equal(new Vector3(0.7f, 0.7f, 0.7f), Main.mMonsterList[0].transform.localScale);
        Assert.Equal(10, grown.mLevel);
        // Reaching level 10 lays an egg at once, and 30 more nutrition lays a second one on the
        // next frame.
        Assert.Single(Center.mSceneEggList);
        grown.mNutrition = 30;
        Run(Program.Step);
        Assert.Equal(2, Center.mSceneEggList.Count);

        // With incubation off and ten more eggs added the scene holds 12; a further 30 nutrition
        // is used up to 0 but no thirteenth egg is laid.
        Center.mCanEggIncubation = false;
        for (int i = 0; i < 10; i++) Main.AddSceneEgg(new OEgg { mEggID = 1 });
        grown.mNutrition = 30;
        Run(Program.Step);
        Assert.Equal(12, Center.mSceneEggList.Count);
        Assert.Equal(0, grown.mNutrition);

        // The seed keeps the random parts of the 90 s run repeatable; with no water every creature
        // ends in state 6 and the data record of the young one shows it too.
        UnityEngine.Random.seed = 3;
        Center.mUseWaterTime = DateTime.MinValue;
        Run(90);
        Assert.All(Main.mMonsterList, m => Assert.Equal(6, m.mState));
        Assert.Equal(6, young.mMonsterState);
    }

    [Fact]
    public void ATapMakesACreatureReactAndCollectModeCollectsIt()
    {
        GiveWater();
        AddMonster(1, 2);
        // The second creature is stored in state 6, so on screen it is a dead one.
        AddMonster(2, 1).mMonsterState = 6;
        EnterGame();
        MonsterLogic live = Main.mMonsterList[0], dead = Main.mMonsterList[1];
        // The two creatures are placed apart so that pressing one cannot hit the other.
        dead.transform.localPosition = new Vector3(-200, 0, 0);
        live.transform.localPosition = new Vector3(100, 0, 0);
        Press(live.gameObject);
        // In the normal mode a press only makes the creature react, state 1.
        Assert.Equal(1, live.mState);

        Click("IBtn_Hand");
        // The hand button switches to collect mode 2 and swaps the hand sprite.
        Assert.Equal(2, Main.mGameMode);
        Assert.Equal("Game_hands_2", Main.Hand_Btn_Sprite.spriteName);
        Press(live.gameObject);
        // Collecting moves the creature to state 5, counts one catch and gives 40 experience; the
        // coins (500 to 520) arrive only after about a second.
        Assert.Equal(5, live.mState);
        Assert.Equal(1, Center.GetMonsterCollectCount(1));
        Assert.Equal(40, Center.mExperience);
        Run(1.2f);
        Assert.Equal(520, Center.mMoney);

        // A dead creature is removed when pressed but pays nothing and is not counted.
        Press(dead.gameObject);
        Run(0.1f);
        Assert.Empty(Center.mSceneMonsterList);
        Assert.Equal(520, Center.mMoney);
        Assert.Equal(0, Center.GetMonsterCollectCount(2));
    }

    [Fact]
    public void WaterIsAskedForPaidAndTooLittleMoneyOffersGold()
    {
        EnterGame();
        Click("IBtn_Water");
        // Water option 2 asks for 40 coins; after OK money is 460 and one hour, 3600 s, of water
        // runs.
        Click("IBtn_PeiYangYe_2");
        Assert.Equal("花费40金币使用营养液2？", Message);
        ClickOK();
        Assert.Equal(460, Center.mMoney);
        Assert.Equal(3600, Center.mUseWaterSeconds);
        Assert.InRange(Center.GetWaterTime(), 3590, 3600);

        // With 10 coins the option 5 purchase is refused after OK, the water time stays 3600 s and
        // a second OK opens the gold tab of the shop.
        Center.mMoney = 10;
        Click("IBtn_PeiYangYe_5");
        ClickOK();
        Assert.Equal("金币不足，去买金币？", Message);
        Assert.Equal(3600, Center.mUseWaterSeconds);
        ClickOK();
        Assert.NotNull(Find("Panel_Shop/Panel_Gold"));
    }

    [Fact]
    public void FoodFallsOntoACreatureAndFeedsIt()
    {
        GiveWater();
        OMonster monster = AddMonster(1, 10);
        EnterGame();
        Click("IBtn_Water");
        // Switching from the water panel to the food panel hides the first one.
        Click("IBtn_Food");
        Assert.False(Main.Panel_Water.activeSelf);
        Assert.True(Main.Panel_Foods.activeSelf);
        // With none of food 1 owned the click drops no food object.
        Click("IBtn_Food_1");
        Assert.Null(Find("Object_Food(Clone)"));

        Center.AddFoodCount(1, 2);
        // Using one of the two foods leaves 1 and the button label shows "X1".
        Click("IBtn_Food_1");
        Assert.Equal(1, Center.GetFoodCount(1));
        Assert.Equal("X1", Find("IBtn_Food_1/Label_Count").GetComponent<UILabel>().text);
        GameObject food = Find("Object_Food(Clone)");
        int before = monster.mNutrition;
        // The food is moved onto the creature; within two frames it is eaten, giving 10 or 11
        // nutrition, and its collider is disabled so it cannot feed twice.
        food.transform.localPosition = Main.mMonsterList[0].transform.localPosition;
        Run(Program.Step * 2);
        Assert.InRange(monster.mNutrition - before, 10, 11);
        Assert.False(food.GetComponent<BoxCollider>().enabled);
    }

    [Fact]
    public void TalkThemeDebouncedSaveQuitAndDebugKeys()
    {
        GiveWater();
        AddMonster(1, 3);
        EnterGame();
        // After about 10 s a creature speaks one of three lines, shown in a bubble within 10 units
        // of it.
        Run(10.2f);
        Assert.Contains(Main.Label_Sprite_Talk.text, new[] { "今天天气真好", "我饿了", "陪我玩吧" });
        Assert.InRange(Vector3.Distance(Main.mMonsterList[0].transform.localPosition, Main.Sprite_Talk.transform.localPosition), 0, 10);
        Run(5.1f);
        // About 5 s later the bubble is parked at MAX_POSITION, off the visible area.
        Assert.Equal(Main.MAX_POSITION, Main.Sprite_Talk.transform.localPosition);

        // The theme counter wraps: adding one to theme 14 gives theme 1.
        Center.mTheme = 14;
        Main.AddTheme();
        Assert.Equal(1, Center.mTheme);
        Main.SetThemeBG(3);
        Assert.Equal("Theme_BG_3", Main.Texture_BG.mainTexture.name);
        // Setting a background must leave exactly one bottle collider, so old ones do not pile up.
        Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(GameObject)), o => o.name == "Bottle_Collider(Clone)");

        // The wait clears any recent save; then a second SaveData right after the first writes
        // nothing, and only after another 5 s does the changed money reach the file.
        Run(5.1f);
        Main.SaveData();
        string first = File.ReadAllText(Center.mSavePath);
        Center.mMoney = 42;
        Main.SaveData();
        Assert.Equal(first, File.ReadAllText(Center.mSavePath));
        Run(5.1f);
        Assert.NotEqual(first, File.ReadAllText(Center.mSavePath));

        Center.mMoney = 43;
        // Sending OnApplicationQuit saves at once, so the restarted game still shows 43 coins.
        Host.SendToAll("OnApplicationQuit", null);
        Restart();
        Assert.Equal(43, Center.mMoney);
        // Turning off the help lets the start button go straight to the main screen.
        Center.IsGameHelp = false;
        Click("IBtn_Start");
        Run(0.2f);

        // Debug keys, each followed by one frame: Q raises the level, M adds 10000 coins and L
        // shows the level-up texture.
        Host.PressKey(KeyCode.Q);
        Run(Program.Step);
        Assert.Equal(2, Center.mLevel);
        Host.PressKey(KeyCode.M);
        Run(Program.Step);
        Assert.Equal(10043, Center.mMoney);
        Host.PressKey(KeyCode.L);
        Run(Program.Step);
        Assert.True(Main.Texture_LvUp.alpha > 1);
        Center.mMoney = 7;
        // Escape requests quit and also saves, as the money of 7 after restart shows.
        Host.PressKey(KeyCode.Escape);
        Run(Program.Step);
        Assert.True(Host.quitRequested);
        Restart();
        Assert.Equal(7, Center.mMoney);
    }
}
