/*
 * Runs the game against a local game server and checks login, friends, mail and egg sharing. The
 * helpers act as other players by posting JSON packets straight to the server URL the game uses,
 * with numeric command codes, and read the replies with MiniJSON. Until keeps running frames until
 * a condition holds or 300 frames pass, so replies that arrive over several frames are waited for.
 * DeviceLogin switches between data folders to play two devices in turn, and each login must
 * finish before the next Restart.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class NetTests : MainTest
{
    /// <summary>Runs frames in step with the clock until the replies are in.</summary>
    static void Until(Func<bool> done)
    {
        // Fails the test if the condition is still false after 300 frames, instead of looping
        // forever.
        for (int i = 0; i < 300 && !done(); i++) Program.Run(Program.Step, true);
        Assert.True(done());
    }

    /// <summary>Another player's client: posts a packet as OOWWW does and reads the reply.</summary>
    static Hashtable Post(Hashtable post)
    {
        WWWForm form = new WWWForm();
        // The whole packet is sent as one JSON string in the post_hash field; the reply text is
        // decoded back into a Hashtable.
        form.AddField("post_hash", MiniJSON.jsonEncode(post));
        WWW www = new WWW(OOWWW.mPostUrl, form);
        Until(() => www.isDone);
        return (Hashtable)MiniJSON.jsonDecode(www.text);
    }

    static void SignUp(string openid, string name)
    {
        // Command 101 with login type 2 registers or logs in a player under the given openid and
        // name.
        Post(new Hashtable { { "command", "101" }, { "login_type", "2" }, { "player_openid", openid },
            { "player_post_info", new Hashtable { { "player_openid", openid }, { "player_name", name } } } });
    }

    static ArrayList MailOf(string openid)
    {
        // Command 210 returns the player's mail as item_list.
        return (ArrayList)Post(new Hashtable { { "command", "210" }, { "player_openid", openid } })["item_list"];
    }

    void LoggedInGame(string openid = "me", string name = "Me")
    {
        // Bob is signed up as well so the logged-in player has exactly one friend, which the wait
        // below relies on, together with Bob's head image.
        SignUp(openid, name);
        SignUp("bob", "Bob");
        OOWWW.Instance.mPlayerOpenID = openid;
        GiveWater();
        EnterGame();
        Until(() => Center.mNet_FriendList.Count == 1 && Center.mNet_HeadList["bob"] != null);
    }

    /// <summary>Boots on a player's own data folder, a phone of its own, and logs in by device as a new user does.</summary>
    void DeviceLogin(string folder)
    {
        Restart(null, folder);
        // The title shows either a login button or, when the folder already holds a login, the
        // player's name; both are waited for.
        Until(() => Find("IBtn_Login") != null || Center.mQQName != "");
        if (Center.mQQName == "")
        {
            Click("IBtn_Login");
            // The login opens one page; visiting it completes the device login on the server.
            Until(() => Host.openedURLs.Length == 1);
            Program.VisitOpenedPages();
        }
        Until(() => Center.mQQName != "");
    }

    [Fact]
    public void TheTitleLogsInAKnownPlayerAndOffersLoginToAnUnknownOne()
    {
        // With no login the title shows the head placeholder and an empty name.
        Until(() => Find("UITitle/Texture_Head") != null);
        Assert.Equal("", GameDataCenter.Instance.mQQName);

        // Once the player exists on the server and its openid is set, a restart logs in by itself.
        SignUp("me", "Me");
        OOWWW.Instance.mPlayerOpenID = "me";
        Restart();
        Until(() => Center.mQQName == "Me" && Center.mNet_HeadList["me"] != null);
        Run(0.6f);
        Assert.Equal("Me", GlobalModule.Instance.Panel_Welcome.Label_Name.text);
        // The welcome panel slides in, so its name and position are checked after 0.6 s, and the
        // head placeholder is gone.
        Assert.Equal(new Vector3(0, -70, 0), GlobalModule.Instance.Panel_Welcome.transform.localPosition);
        Assert.Null(Find("UITitle/Texture_Head"));
    }

    [Fact]
    public void DeviceLoginOpensThePageAndLogsInOnceItWasVisited()
    {
        Until(() => Find("IBtn_Login") != null);
        Click("IBtn_Login");
        Until(() => Host.openedURLs.Length == 1);
        // The opened page carries the device ID, and the openid stays empty until the page is
        // visited.
        Assert.Contains("qq_device_login.php/?device_id=" + OOWWW.Instance.mDeviceID, Host.openedURLs[0]);
        Assert.Equal("", OOWWW.Instance.mPlayerOpenID);

        Program.VisitOpenedPages();
        Until(() => Center.mQQName != "");
        // The first device to log in gets openid1.
        Assert.Equal("openid1", OOWWW.Instance.mPlayerOpenID);
        Assert.Null(Find("IBtn_Login"));
        // OnBtnLogin on a logged-in title starts the game.
        Find("UITitle").SendMessage("OnBtnLogin");
        Until(() => Find("GameMain") != null);

        // Opening the same page again must not create another player, so openid1 still has no
        // friends.
        WWW again = new WWW(Host.openedURLs[0]);
        Until(() => again.isDone);
        Assert.Empty((ArrayList)Post(new Hashtable { { "command", "103" }, { "player_openid", "openid1" } })["friend_list"]);
    }

    [Fact]
    public void PhoneSignInPostsTheNameAndOpenid()
    {
        // The text holds the name before the run of underscores and the openid after it.
        GlobalModule.Instance.LoginUserInfo("Alice____________________oa1");
        Until(() => Center.mQQName == "Alice");
        Assert.Equal("oa1", OOWWW.Instance.mPlayerOpenID);
        // Any other player's friend list now contains Alice, so the sign-in reached the server.
        Assert.Equal("Alice", ((Hashtable)((ArrayList)Post(new Hashtable { { "command", "103" }, { "player_openid", "x" } })["friend_list"])[0])["player_name"]);
    }

    [Fact]
    public void GameMainPostsTheLevelGetsFriendsAndMailAndAsksAgainAfterALogin()
    {
        // The level is set before entering, so the game posts 7 to the server; JSON numbers come
        // back as doubles.
        Center.mLevel = 7;
        LoggedInGame();
        ArrayList bobsFriends = (ArrayList)Post(new Hashtable { { "command", "103" }, { "player_openid", "bob" } })["friend_list"];
        Assert.Equal(7.0, ((Hashtable)bobsFriends[0])["player_level"]);

        SignUp("carol", "Carol");
        // A new login makes the game ask for friends again, now finding Carol too.
        GlobalModule.Instance.LoginUserInfo("Me____________________me");
        Until(() => Center.mNet_FriendList.Count == 2);
    }

    [Fact]
    public void AnEggMailIsRefusedWhileTheSceneIsFullAndARefusedUseLiftsTheMask()
    {
        LoggedInGame();
        // Command 214 sends an egg mail from Bob to the player; the egg info is itself a JSON
        // string.
        Post(new Hashtable { { "command", "214" }, { "player_openid", "bob" }, { "friend_id", "me" }, { "send_type", 0 },
            { "egg_info", MiniJSON.jsonEncode(new Hashtable { { "player_openid", "bob" }, { "monster_id", "2" }, { "egg_id", "3" }, { "egg_generation", "4" } }) } });
        OpenMail(1);
        // Twelve scene eggs with incubation off count as a full scene, so using the mail is
        // refused.
        for (int i = 0; i < 12; i++) Main.AddSceneEgg(new OEgg { mEggID = 1 });
        Center.mCanEggIncubation = false;
        Click("GUI_Mail_Item(Clone)/IBtn_Use");
        Assert.Equal("场景已满", Message);
        Assert.Equal(12, Center.mSceneEggList.Count);
        // The refused mail stays on the server.
        Assert.Single(MailOf("me"));

        Center.mSceneEggList.Clear();
        // Command 211 is posted for that mail item, so the next use gets a refusal from the
        // server.
        Post(new Hashtable { { "command", "211" }, { "player_openid", "me" }, { "item_id", ((Hashtable)MailOf("me")[0])["item_id"] } });
        // The use shows the loading mask at once, and the refusal must remove it again.
        Find("GUI_Mail_Item(Clone)/IBtn_Use").SendMessage("OnClick");
        Assert.NotNull(Find("GlobalModule/Texture_Mask"));
        Until(() => Find("GlobalModule/Texture_Mask") == null);
    }

    [Fact]
    public void MailAndShareAskForLoginFirst()
    {
        EnterGame();
        // Without a login the mail panel only shows a login request, and OK opens the device login
        // page.
        Main.OpenPanelMail();
        Assert.Equal("请先登录", Message);
        ClickOK();
        Assert.Contains("qq_device_login.php/?device_id=", Host.openedURLs.Single());
        // The share panel is also refused without a login.
        Main.OpenPanelShare();
        Assert.Equal("请先登录", Message);
        Assert.Null(Find("Panel_Share_Pop"));
    }

    [Fact]
    public void SharingAnEggHandsItsLinkToThePlatform()
    {
        // Android is set first, so sharing goes through the Android calls the host records.
        Host.platform = RuntimePlatform.Android;
        LoggedInGame();
        Main.AddSceneEgg(new OEgg { mEggID = 2, mMotherID = 1 });
        Main.OpenPanelShare();
        Run(Program.Step);
        // The friend list is filled one frame after the share panel opens.
        Assert.Equal("Bob", Find("IBtn_Friend(Clone)/Label_Name").GetComponent<UILabel>().text);
        Click("IBtn_WechatSession");
        Click("GUI_Scene_Egg(Clone)/IBtn_Share");
        Until(() => Center.mSceneEggList.Count == 0);
        // The recorded call carries the share page link with the egg index and the egg's image
        // path for egg ID 2.
        string call = Host.androidCalls.Single(c => c.StartsWith("OnShareToWechatFriend"));
        Assert.Contains("share_monster.php?egg_index=", call);
        Assert.Contains("/EggFile/Egg_2.png", call);
    }

    /// <summary>Opens the mail panel and asks for the list again until it shows that many rows.</summary>
    static void OpenMail(int rows)
    {
        Main.OpenPanelMail();
        Click("Panel_Mail/IBtn_Refresh");
        // Refresh asks the server again; rows come back over later frames, so only active rows are
        // counted.
        Until(() => Main.Panel_Mail.mItemList.Count(i => i.activeSelf) == rows);
    }

    [Fact]
    public void TwoDevicePlayersSendAnEggAndCollectingItsCreaturePaysTheSender()
    {
        // Two data folders stand for two phones: the second folder logs in first and gets openid1,
        // the main folder gets openid2.
        string second = Path.Combine(Data, "second");
        DeviceLogin(second);
        DeviceLogin(Data);
        Assert.Equal("openid2", OOWWW.Instance.mPlayerOpenID);
        EnterGame();
        Until(() => Center.mNet_FriendList.Count == 1);
        // The sent egg keeps creature 1, egg 2 and generation 3.
        Main.AddSceneEgg(new OEgg { mEggID = 2, mMotherID = 1, mGeneration = 3 });
        Main.OpenPanelShare();
        Run(Program.Step);
        Assert.Equal("Player 1", Find("IBtn_Friend(Clone)/Label_Name").GetComponent<UILabel>().text);
        Click("IBtn_Friend(Clone)/IBtn_Send");
        Click("GUI_Scene_Egg(Clone)/IBtn_Share");
        // Sending removes the egg from the sender's scene.
        Until(() => Center.mSceneEggList.Count == 0);

        DeviceLogin(second);
        Assert.Equal("openid1", OOWWW.Instance.mPlayerOpenID);
        GiveWater();
        EnterGame();
        OpenMail(1);
        GUIPanelMailItem item = Main.Panel_Mail.mItemList[0].GetComponent<GUIPanelMailItem>();
        // The mail shows the sender's name and the generation.
        Assert.Equal("来自\nPlayer 2", item.Label_Info.text);
        Assert.Equal("第3代", item.Label_Generation.text);
        Click("GUI_Mail_Item(Clone)/IBtn_Use");
        Until(() => Center.mSceneEggList.Count == 1);
        OEgg egg = Center.mSceneEggList[0];
        // The received egg keeps its IDs and records in its property string that it came from
        // openid2, and the mail is gone from the server.
        Assert.Equal(new object[] { 2, 1, 3, "_Bag_ID:openid2_" }, new object[] { egg.mEggID, egg.mMotherID, egg.mGeneration, egg.mPropertyString });
        Assert.Empty(MailOf("openid1"));
        // With 11 nutrition the egg hatches within 1.2 s.
        egg.mNutrition = 11;
        Run(1.2f);
        MonsterLogic creature = Main.mMonsterList.Single();
        Click("IBtn_Hand");
        creature.transform.localPosition = Vector3.zero;
        // Collecting a creature hatched from a received egg mails the sender.
        Press(creature.gameObject);
        Until(() => MailOf("openid2").Count == 1);

        DeviceLogin(Data);
        EnterGame();
        OpenMail(1);
        // The sender's mail pays the creature's table price times its level.
        int coins = TableManager.GetMonsterData(creature.mMonster.mMonsterID).mPrice * creature.mMonster.mLevel;
        Assert.Equal("X " + coins, Main.Panel_Mail.mItemList[0].GetComponent<GUIPanelMailItem>().Label_Money.text);
        int money = Center.mMoney;
        Click("GUI_Mail_Item(Clone)/IBtn_Use");
        // Using the coin mail adds exactly those coins, deletes the mail and shows the empty text.
        Until(() => Center.mMoney == money + coins);
        Assert.Empty(MailOf("openid2"));
        Assert.Equal("没有邮件", Main.Panel_Mail.Label_Empty.text);
    }

    [Fact]
    public void TheOlderClientListsSharedEggsAndUsingOnePutsItIntoTheScene()
    {
        LoggedInGame();
        // Command 201 is the older shared-egg post; here egg info is a nested table with numbers,
        // not a JSON string.
        Post(new Hashtable { { "command", "201" }, { "player_openid", "bob" },
            { "egg_info", new Hashtable { { "player_openid", "bob" }, { "monster_id", 4 }, { "egg_id", 6 }, { "egg_generation", 2 } } } });
        Click("IBtn_SharedEggs");
        Click("Panel_Share/IBtn_TabShare");
        Until(() => Find("GUI_Share_Egg(Clone)") != null);
        // One more frame lets the row's labels fill in before the generation text is read.
        Run(Program.Step);
        Assert.Equal("2代", Find("GUI_Share_Egg(Clone)/Label_Generation").GetComponent<UILabel>().text);
        // A device ID other than "0" has been stored, and the player still has a single friend.
        Assert.NotEqual("0", PlayerPrefs.GetString("DeviceID"));
        Assert.Single((ArrayList)Post(new Hashtable { { "command", "103" }, { "player_openid", "me" } })["friend_list"]);

        Click("GUI_Share_Egg(Clone)/IBtn_Use");
        // Using a shared egg asks first; after OK the egg joins the scene with the posted IDs and
        // its row is removed.
        Assert.Equal("Use it??", Message);
        ClickOK();
        Until(() => Center.mSceneEggList.Count == 1);
        Assert.Equal(new object[] { 6, 4, 2 }, new object[] { Center.mSceneEggList[0].mEggID, Center.mSceneEggList[0].mMotherID, Center.mSceneEggList[0].mGeneration });
        Run(Program.Step);
        Assert.Null(Find("GUI_Share_Egg(Clone)"));
    }

    /// <summary>
    /// Receives the OOWWWRet message the game broadcasts for each finished request, keeping the
    /// last reply.
    /// </summary>
    class Probe : MonoBehaviour
    {
        public Hashtable reply;
        void OOWWWRet(Hashtable table) { reply = table; }
    }

    [Fact]
    public void AFailedPostReachesOOWWWRetWithState1AndChangesNothing()
    {
        LoggedInGame();
        Probe probe = Scenes.Add<Probe>("Probe", null);
        // The server is stopped so the friend request fails, and finally starts it again even when
        // an assert throws.
        Server.Stop();
        try
        {
            int id = OOWWW.Instance.RequestGetFriend();
            // The reply is matched by post_index to the returned request ID; post_state 1 marks
            // the failure and the friend list keeps its one entry.
            Until(() => probe.reply != null && (int)probe.reply["post_index"] == id);
            Assert.Equal(1, probe.reply["post_state"]);
            Assert.Single(Center.mNet_FriendList);
        }
        finally { Server.Start(ServerPort); }
    }
}
