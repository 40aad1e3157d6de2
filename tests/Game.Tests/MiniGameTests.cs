/*
 * Plays the three mini games from the main screen, using fixed random seeds so creature order and
 * positions repeat between runs. EnterMiniGame gives the player one collected creature and level
 * 20 so every game is unlocked, then goes through the mini-game panel and waits for the scene
 * switch. The sorting test taps the left or right half of the screen, the catching test moves the
 * mouse to steer the net, and the cannon test taps to fire. Each test ends by going back and
 * checking that the main screen is loaded again.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MiniGameTests : MainTest
{
    void EnterMiniGame(int index)
    {
        // One collected creature and level 20 are needed, or the panel keeps the chosen game
        // locked.
        Center.AddMonsterCollectCount(1);
        Center.mLevel = 20;
        EnterGame();
        Click("IBtn_LitGame");
        Click("Group_" + index + "/IBtn_Start_" + index);
        // The scene switch is delayed, so the last scene is checked only after 1.2 s.
        Run(1.2f);
        Assert.Equal("MiniGame_" + index, GlobalModule.Instance.mLastScene);
    }

    [Fact]
    public void SortingSendsCreaturesToTheirSideCatchesEggsAndEndsOnTheLosePanel()
    {
        // The seed fixes which sprite each queued creature gets, so the loop below ends the same
        // way every run.
        UnityEngine.Random.seed = 4;
        EnterMiniGame(1);
        MiniGameManagerOne game = Find("UIMiniGame").GetComponent<MiniGameManagerOne>();
        Click("Panel_Start/IBtn_StartGame");
        Run(2.2f);
        Assert.Equal(15, game.mMonsterList.Count);
        string left = game.Scene_Sprite[0].spriteName;

        MiniMonsterOne front = game.mMonsterList.Peek();
        // Scene_Sprite[0] is the left side's creature; a creature matching it belongs on the left,
        // so the opposite half is tapped first on purpose.
        bool frontIsLeft = front.GetComponent<UISprite>().spriteName == left;
        float time = game.Slider_Time.value;
        // A wrong tap keeps the creature at the front, tints it (green below 0.5) and costs more
        // than 1/60 of the time bar.
        TapAt(frontIsLeft ? 540 : 100, 500);
        Assert.Same(front, game.mMonsterList.Peek());
        Assert.True(front.GetComponent<UISprite>().color.g < 0.5f);
        Assert.True(time - game.Slider_Time.value > 1 / 60f);

        Click("IBtn_Pause");
        float paused = game.Slider_Time.value;
        Run(0.5f);
        // While paused the time bar must not move.
        Assert.Equal(paused, game.Slider_Time.value);
        Click("Panel_Pause/IBtn_Continue");

        int money = Center.mMoney, sorts = 0;
        // Sorts until the front item has a sprite type of 100 or more, which the following touch
        // treats as an egg; 150 is only a guard against an endless loop.
        while (sorts < 150 && game.mMonsterList.Peek().mSpriteType < 100)
        {
            bool isLeft = game.mMonsterList.Peek().GetComponent<UISprite>().spriteName == left;
            TapAt(isLeft ? 100 : 540, 500);
            Run(0.1f);
            sorts++;
        }
        // Each correct sort pays exactly one coin, both into Center and into the game's own
        // counter.
        Assert.InRange(sorts, 21, 149);
        Assert.Equal(money + sorts, Center.mMoney);
        Assert.Equal(sorts, game.mAddMoney);
        // Touching both halves at once catches the egg, which goes to the scene tagged "_Game_".
        Host.SetTouches(new Vector2(100, 500), new Vector2(540, 500));
        Run(Program.Step);
        OEgg egg = Center.mSceneEggList.Single();
        Assert.Equal("_Game_", egg.mPropertyString);
        Assert.Equal("1", game.Label_Egg_Count.text);

        Run(60);
        Assert.True(game.Panel_Lose.activeSelf);
        Assert.Equal("X " + sorts, game.Label_End_Money.text);
        Assert.Equal("X 1", game.Label_End_Egg_Count.text);
        // The start time is pushed 90 s back before leaving, and the egg's nutrition ends between
        // -91 and -85, close to minus that elapsed time.
        game.mStartTime = DateTime.Now.AddSeconds(-90);
        Click("Panel_Lose/IBtn_Back");
        Run(0.2f);
        Assert.NotNull(Find("GameMain"));
        Assert.InRange(egg.mNutrition, -91, -85);
    }

    [Fact]
    public void CatchingFollowsThePointerCatchesCoinsAndEggsAndMissesCostTime()
    {
        UnityEngine.Random.seed = 8;
        EnterMiniGame(2);
        MiniGameManagerTwo game = Find("UIMiniGame").GetComponent<MiniGameManagerTwo>();
        int money = Center.mMoney;
        Click("Panel_Start/IBtn_StartGame");
        Run(0.6f);
        // The net follows the pointer's x: screen x 20 gives net x -300 and x 620 gives +300, so
        // the offset is 320, while the net's y stays at 200.
        Host.SetMouse(true, 20, 300);
        Run(Program.Step);
        Assert.Equal(new Vector3(-300, 200, 0), game.Texture_Net.localPosition);
        Host.SetMouse(true, 620, 700);
        Run(Program.Step);
        Assert.Equal(new Vector3(300, 200, 0), game.Texture_Net.localPosition);
        // A press at y 900 leaves the net where it was.
        Host.SetMouse(true, 20, 900);
        Run(Program.Step);
        Assert.Equal(new Vector3(300, 200, 0), game.Texture_Net.localPosition);
        Run(2.4f);
        // The countdown starts at 60; after 2.4 s more it must be below 56.6, so the start delay
        // is counted too.
        Assert.True(game.mTickCount < 60 - 2.4f - 1);

        for (int frame = 0; frame < 900 && Center.mSceneEggList.Count == 0; frame++)
        {
            // Each frame the net is steered under the lowest active falling object between y 200
            // and 2000, adding 320 to turn its x back into a screen x; 900 frames is only a guard.
            MiniMonsterTwo next = game.Object_Pool.Where(o => o.activeSelf).Select(o => o.GetComponent<MiniMonsterTwo>())
                .Where(m => m.transform.localPosition.y > 200 && m.transform.localPosition.y < 2000)
                .OrderBy(m => m.transform.localPosition.y).FirstOrDefault();
            Host.SetMouse(true, next == null ? 320 : next.transform.localPosition.x + 320, 300);
            Run(Program.Step);
        }
        OEgg egg = Center.mSceneEggList.Single();
        // The caught egg comes from creature 1 with egg ID 1 and is tagged "_Bag_".
        Assert.Equal(1, egg.mEggID);
        Assert.Equal(1, egg.mMotherID);
        Assert.Equal("_Bag_", egg.mPropertyString);
        // More than 40 coins must be caught on the way, and the end label shows the same total.
        Assert.True(Center.mMoney - money > 2 * 20);
        Assert.Equal("X " + (Center.mMoney - money), game.Label_End_Money.text);
        Host.SetMouse(false, 0, 0);

        Click("IBtn_Pause");
        // Pause here works by setting the time scale to 0, and continue sets it back to 1.
        Assert.Equal(0f, Time.timeScale);
        Click("Panel_Pause/IBtn_Continue");
        Assert.Equal(1f, Time.timeScale);
        // Setting the countdown to 0.1 s makes the lose panel show within 0.2 s.
        game.mTickCount = 0.1f;
        Run(0.2f);
        Assert.True(game.Panel_Lose.activeSelf);
        Click("Panel_Lose/IBtn_Back");
        Run(0.2f);
        Assert.NotNull(Find("GameMain"));
        // Returning to the main screen resets the last refresh time, so no time away is charged
        // for the mini game.
        Assert.InRange((DateTime.Now - Center.mLastRefresh).TotalSeconds, 0, 2);
    }

    [Fact]
    public void TheCannonFiresForItsLevelNetsCreaturesAndPaysTheirCoins()
    {
        UnityEngine.Random.seed = 2;
        EnterMiniGame(3);
        MiniGameManagerThree game = Find("UIMiniGame").GetComponent<MiniGameManagerThree>();
        // Cannon levels wrap: down from 1 gives 9 and up from 9 gives 1.
        Click("IBtn_Sub");
        Assert.Equal("9", game.Label_Cannon_Level.text);
        Click("IBtn_Add");
        Assert.Equal("1", game.Label_Cannon_Level.text);

        int money = Center.mMoney;
        // A level 1 shot costs 1 coin and creates a bullet that is gone within a second.
        TapAt(320, 600);
        Assert.Equal(money - 1, Center.mMoney);
        Assert.NotNull(Find("Mini_Bullet(Clone)"));
        Run(1);
        Assert.Null(Find("Mini_Bullet(Clone)"));

        // With no money a tap fires nothing; the 0.3 s wait lets the cannon be ready again.
        Center.mMoney = 0;
        Run(0.3f);
        TapAt(320, 600);
        Assert.Null(Find("Mini_Bullet(Clone)"));

        Center.mMoney = 1000;
        // Eight presses from level 1 give level 9.
        for (int i = 0; i < 8; i++) Click("IBtn_Add");
        MiniMonsterThree[] targets = UnityEngine.Object.FindObjectsOfType(typeof(MiniMonsterThree)).Cast<MiniMonsterThree>().ToArray();
        // The targets' tweens are stopped and all are placed at one spot, so shots at that spot
        // can hit them.
        foreach (MiniMonsterThree t in targets) { iTween.Stop(t.gameObject); t.transform.localPosition = new Vector3(0, 400, 0); }
        MiniMonsterThree caught = null;
        for (int shot = 0; shot < 40 && caught == null; shot++)
        {
            Run(0.3f);
            TapAt(320, 400);
            Run(0.5f);
            // A target in state 1 has been netted; up to 40 shots are tried.
            caught = targets.FirstOrDefault(t => t && t.mState == 1);
        }
        Assert.NotNull(caught);
        // A netted target shows its caught sprite.
        Assert.Equal("Sprite_1_2", caught.GetComponent<UISprite>().spriteName);
        int before = Center.mMoney;
        Run(1.1f);
        // After about a second the money grows by exactly one coin per netted target and the money
        // label matches.
        Assert.Equal(before + targets.Count(t => t && t.mState == 1), Center.mMoney);
        Assert.Equal(Center.mMoney.ToString(), game.Label_Money.text);

        Click("IBtn_Back");
        Run(0.2f);
        Assert.NotNull(Find("GameMain"));
    }
}
