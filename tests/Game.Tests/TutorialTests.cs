/*
 * These tests drive the tutorial end to end through the MainTest helpers, tapping, clicking and
 * advancing time, and check Center.mHelpStep after each action. Center, Time.timeScale and the
 * save file carry state from one step to the next, so the steps within each test must run in the
 * order written. Tests cover the full run, the mask and tap hit-testing, resuming after a scene
 * reload, and starting with the tutorial flag off.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests : MainTest
{
    /// <summary>
    /// Looked up again on every access, because the HelpManager object is gone once the tutorial
    /// ends.
    /// </summary>
    static HelpManager Help { get { return Find("HelpManager").GetComponent<HelpManager>(); } }
    static int Step { get { return Center.mHelpStep; } }

    /// <summary>Taps the middle of the box the tutorial highlights.</summary>
    static void TapNext()
    {
        BoxCollider box = Help.Collider_Next.GetComponent<BoxCollider>();
        Vector3 p = box.transform.position + box.center;
        // Adds half the screen size, so a box centred at the origin is tapped at the middle of the
        // screen.
        Program.Tap(p.x + Screen.width / 2f, p.y + Screen.height / 2f);
    }

    [Fact]
    public void ANewGameWalksEveryStepToTheEndAndOnlyThenSaves()
    {
        EnterGame(true);
        Assert.Equal(1, Step);
        Assert.Single(Center.mSceneEggList);
        TapNext();
        Assert.Equal(2, Step);
        TapNext();
        Assert.True(Main.Panel_Water.activeSelf);
        TapNext();
        Assert.Equal(4, Step);
        Assert.Equal(900, Center.mUseWaterSeconds);
        Run(4.2f);
        Assert.Equal(5, Step);
        Assert.Single(Center.mSceneMonsterList);
        Assert.Equal(0f, Time.timeScale);
        // Steps 5 to 7 run with time stopped, and step 8 sets the time scale back to 1.
        for (int i = 0; i < 3; i++) TapNext();
        Assert.Equal(8, Step);
        Assert.Equal(1f, Time.timeScale);
        TapNext();
        Assert.NotNull(Find("Panel_Shop"));
        TapNext();
        TapNext();
        Assert.Equal(11, Step);
        Assert.Equal(10, Center.GetFoodCount(1));
        Assert.Equal(490, Center.mMoney);
        TapNext();
        TapNext();
        Assert.Null(Find("Panel_Shop"));
        TapNext();
        Assert.Equal(14, Step);
        for (int i = 0; i < 10; i++) TapNext();
        Assert.Equal(0, Center.GetFoodCount(1));
        Assert.Equal(15, Step);
        // Polls in 0.1 second slices, up to 60 seconds in all, and stops as soon as the step
        // leaves 15, so the assertions below see step 16 and not a later one.
        for (int i = 0; i < 600 && Step == 15; i++) Run(0.1f);
        Assert.Equal(16, Step);
        Assert.True(Center.IsFull());

        TapNext();
        Assert.Equal(17, Step);
        Assert.Equal(2, Main.mGameMode);
        // Each press must take a monster out of mMonsterList, or this loop never ends. Moving the
        // monster to the origin first puts it where the press lands.
        while (Main.mMonsterList.Count > 0)
        {
            MonsterLogic monster = Main.mMonsterList[0];
            monster.transform.localPosition = Vector3.zero;
            Press(monster.gameObject);
        }
        Run(0.1f);
        Assert.Equal(171, Step);
        for (int i = 0; i < 4; i++) TapNext();
        Assert.Equal(21, Step);
        Run(1.2f);
        Assert.Equal("MiniGame_1", GlobalModule.Instance.mLastScene);

        Click("Panel_Start/IBtn_StartGame");
        Run(2.2f);
        Assert.True(Find("UIMiniGame").GetComponent<MiniGameManagerOne>().Panel_Help.activeSelf);
        Click("Panel_Help/IBtn_Next");
        Assert.Equal(1f, Time.timeScale);
        // Waits out the mini-game so that the lose panel is showing when its back button is
        // clicked.
        Run(61);
        Click("Panel_Lose/IBtn_Back");
        Run(0.2f);
        Assert.Equal(31, Step);
        TapNext();
        TapNext();
        Assert.Equal(33, Step);
        TapNext();
        Assert.Equal(34, Step);
        Assert.NotNull(Find("Panel_Shop/Panel_Gold"));
        // No save file may exist until the last tutorial step is done.
        Assert.False(File.Exists(Center.mSavePath));
        TapNext();
        Run(0.3f);
        Assert.False(Center.IsGameHelp);
        Assert.Null(Find("HelpManager"));
        Main.SaveData();
        Assert.True(File.Exists(Center.mSavePath));
    }

    [Fact]
    public void TheMaskDarkensAllButTheHighlightAndOnlyATapInsideMovesOn()
    {
        EnterGame(true);
        TapNext();
        Assert.Equal(2, Step);
        Assert.Equal(0.65f, Help.Texture_Mask.alpha);
        BoxCollider box = Help.Collider_Next.GetComponent<BoxCollider>();
        Texture2D mask = Help.mTexture_Mask;
        Assert.Equal(0f, mask.GetPixel((int)(box.center.x / 2 + 192), (int)(box.center.y / 2 + 285)).a);
        Assert.Equal(1f, mask.GetPixel(192, 285).a);
        Program.Tap(320, 480);
        Assert.Equal(2, Step);
        // Lands 5 units past the right edge of the highlighted box, so the step must stay at 2.
        Program.Tap(box.center.x + 320 + box.size.x / 2 + 5, box.center.y + 480);
        Assert.Equal(2, Step);
        TapNext();
        Assert.Equal(3, Step);
    }

    [Fact]
    public void ReturningPastStepZeroResumesAt31AndARestartStartsOver()
    {
        EnterGame(true);
        // Forcing step 21 and reloading the main scene must resume the tutorial at step 31.
        Center.mHelpStep = 21;
        GlobalModule.Instance.LoadSceneN("GameMain");
        Run(0.2f);
        Assert.Equal(31, Step);
        Restart();
        EnterGame(true);
        Assert.Equal(1, Step);
        Assert.True(Center.IsGameHelp);
    }

    [Fact]
    public void WithTheFlagOffHelpManagerRemovesItself()
    {
        EnterGame();
        Run(0.1f);
        Assert.Null(Find("HelpManager"));
        Assert.Equal(0, Step);
    }
}
