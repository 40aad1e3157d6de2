/*
 * Checks the main screen's panels: shop tabs and buying, scene themes, coin purchases per
 * platform, the creature show room, help pages and the mini-game panel with its hearts. Each test
 * enters the game with preset Center data, clicks through the panels by object name and reads
 * labels, colours, sprite names and Center values. LabelOf finds an object by path and returns its
 * label. Purchases are checked both with enough money and with too little, where the gold tab of
 * the shop is offered instead.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class PanelTests : MainTest
{
    static UILabel LabelOf(string path) { return Find(path).GetComponent<UILabel>(); }

    [Fact]
    public void ShopOpensOnFoodSwitchesTabsAndBuysFoodOrOffersGold()
    {
        EnterGame();
        Click("IBtn_Shop");
        // The shop opens on the food tab; switching tabs replaces that panel with another.
        Assert.NotNull(Find("Panel_Shop/Panel_Food"));
        Click("Tab_Scene");
        Assert.Null(Find("Panel_Shop/Panel_Food"));
        Assert.NotNull(Find("Panel_Shop/Panel_Scene"));
        // The tab widgets' depths change with the selected tab.
        Assert.Equal(new[] { -5, 0, 0, 0, -5, 0 }, Main.Panel_Shop.mTagWiget.Select(w => w.depth));
        Click("Tab_Food");

        Click("Btn_Food_2");
        Assert.Equal("0", LabelOf("Panel_Food_Info/Label_Count").text);
        Assert.Equal("20", LabelOf("Panel_Food_Info/Label_Money").text);
        Assert.Equal("食物2\n营养丰富", LabelOf("Panel_Food_Info/Label_Info").text);
        // Food 2 costs 20 for 10 units: money goes from 500 to 480 and the count label follows.
        Click("Panel_Food_Info/IBtn_Buy");
        Assert.Equal(480, Center.mMoney);
        Assert.Equal(10, Center.GetFoodCount(2));
        Assert.Equal("10", LabelOf("Panel_Food_Info/Label_Count").text);

        // With 5 coins the buy is refused, the info panel closes and the gold tab opens, and the
        // food count stays at 10.
        Center.mMoney = 5;
        Click("Panel_Food_Info/IBtn_Buy");
        Assert.Equal("金币不足，去买金币？", Message);
        ClickOK();
        Assert.Null(Find("Panel_Food_Info"));
        Assert.NotNull(Find("Panel_Shop/Panel_Gold"));
        Assert.Equal(10, Center.GetFoodCount(2));
    }

    [Fact]
    public void ScenePagesWrapAndSlotsShowUsingOwnedLockedOrForSale()
    {
        EnterGame();
        Click("IBtn_Shop");
        Click("Tab_Scene");
        // Page 1 of 3 shows slot 1 in use, slot 2 for sale and slot 3 locked until level 4 in red;
        // clicking the locked one gives a level message.
        Assert.Equal("1/3", LabelOf("Panel_Scene/Label_Page").text);
        Assert.Equal("使用中", LabelOf("Btn_Scene_1/Label_Tips").text);
        Assert.Equal("未购买", LabelOf("Btn_Scene_2/Label_Tips").text);
        Assert.Equal("Lv4解锁", LabelOf("Btn_Scene_3/Label_Tips").text);
        Assert.Equal(Color.red, LabelOf("Btn_Scene_3/Label_Tips").color);
        Click("Btn_Scene_3");
        Assert.Equal("等级不够", Message);
        ClickOK();

        // Pages wrap: left from page 1 goes to page 3, which has no third slot, and right goes
        // back to 1.
        Click("Panel_Scene/IBtn_Left");
        Assert.Equal("3/3", LabelOf("Panel_Scene/Label_Page").text);
        Assert.Null(Find("Btn_Scene_3"));
        Click("Panel_Scene/IBtn_Right");
        Assert.Equal("1/3", LabelOf("Panel_Scene/Label_Page").text);

        Click("Btn_Scene_2");
        Assert.Equal("购买", LabelOf("Panel_Scene_Info/IBtn_Buy/Label_Btn_Text").text);
        // Scene 2 costs 200 coins (500 to 300), is marked opened, its tip is hidden and the button
        // turns from buy into use.
        Click("Panel_Scene_Info/IBtn_Buy");
        Assert.Equal(300, Center.mMoney);
        Assert.Equal(1, Center.GetSceneOpen(2));
        Assert.Equal(0f, LabelOf("Btn_Scene_2/Label_Tips").alpha);
        Assert.Equal("使用", LabelOf("Panel_Scene_Info/IBtn_Buy/Label_Btn_Text").text);
        // Using it sets theme 2, changes the background, closes the info panel and moves the
        // in-use tip from slot 1 to slot 2.
        Click("Panel_Scene_Info/IBtn_Buy");
        Assert.Equal(2, Center.mTheme);
        Assert.Equal("Theme_BG_2", Main.Texture_BG.mainTexture.name);
        Assert.Null(Find("Panel_Scene_Info"));
        Assert.Equal("使用中", LabelOf("Btn_Scene_2/Label_Tips").text);
        Assert.Equal(0f, LabelOf("Btn_Scene_1/Label_Tips").alpha);

        // At level 20 with 10 coins, page 2's first slot is scene 7, and buying it leads to the
        // gold tab.
        Center.mLevel = 20;
        Center.mMoney = 10;
        Click("Panel_Scene/IBtn_Right");
        Click("Btn_Scene_1");
        Assert.Equal(7, Main.Panel_Shop.Panel_Panels[1].GetComponent<GUIPanelScene>().Scene_Btns[0].mSceneIndex);
        Click("Panel_Scene_Info/IBtn_Buy");
        Assert.Equal("金币不足，去买金币？", Message);
        ClickOK();
        Assert.NotNull(Find("Panel_Shop/Panel_Gold"));
    }

    [Fact]
    public void CoinButtonsShowThePlatformsPricesAndTheStoreAnswersUnpaid()
    {
        EnterGame();
        Click("IBtn_Shop");
        Click("Tab_Gold");
        // On the default platform button 1 gives 10000 coins for 6, and the store answers with a
        // failure message while the mask stays hidden.
        Assert.Equal("10000", LabelOf("IBtn_Gold_1/Label_Gold").text);
        Assert.Equal("6", LabelOf("IBtn_Gold_1/Label_Money").text);
        Click("IBtn_Gold_1");
        Assert.Equal("购买失败", Message);
        Assert.False(GlobalModule.Instance.Texture_Mask.activeSelf);
        ClickOK();

        Restart();
        // On Android the same buttons show other amounts and prices, and button 2 calls BuyItem
        // with the MM_10000 code.
        Host.platform = RuntimePlatform.Android;
        EnterGame();
        Click("IBtn_Shop");
        Click("Tab_Gold");
        Assert.Equal("3000", LabelOf("IBtn_Gold_1/Label_Gold").text);
        Assert.Equal("15", LabelOf("IBtn_Gold_4/Label_Money").text);
        Click("IBtn_Gold_2");
        Assert.Contains("BuyItem(" + IAPManager.MM_10000 + ")", Host.androidCalls);
        Assert.Equal("购买失败", Message);
        // A failed buy leaves money at 500.
        Assert.Equal(500, Center.mMoney);
        ClickOK();

        // A success for MM_25000 adds 25000 coins, giving 25500, and shows the success message.
        Find("GlobalModule").GetComponent<IAPManager>().OnBuySuccess(IAPManager.MM_25000);
        Assert.Equal(25500, Center.mMoney);
        Assert.Equal("购买成功", Message);
    }

    [Fact]
    public void ShowRoomPagesCreaturesAndOpensTheirInfo()
    {
        // Creature 2 is opened and collected once, creature 1 is not.
        Center.SetMonsterCollectOpen(2);
        Center.AddMonsterCollectCount(2);
        EnterGame();
        Click("IBtn_ShowRoom");
        Run(Program.Step);
        // All five creatures fit on one page, so paging right stays on 1/1.
        Assert.Equal("1/1", LabelOf("Panel_ShowRoom/Label_Page").text);
        Assert.NotNull(Find("Monster_5"));
        Assert.Null(Find("Monster_6"));
        // An uncollected creature shows question marks and a dark, semi-transparent icon.
        Assert.Equal("???", LabelOf("Monster_1/Label_Name").text);
        Assert.Equal(new Color(0, 0, 0, 0.7f), Find("Monster_1/Sprite_Icon").GetComponent<UISprite>().color);
        Assert.Equal("水精灵", LabelOf("Monster_2/Label_Name").text);
        Click("Panel_ShowRoom/IBtn_Right");
        Assert.Equal("1/1", LabelOf("Panel_ShowRoom/Label_Page").text);

        Click("Monster_2");
        GUIPanelMonsterInfo info = Main.Panel_Monster_Info;
        // The info panel shows name, type, collect count and price, with the level requirement in
        // white because it is met, plus two environment thumbnails.
        Assert.Equal(new[] { "水精灵", "水系", "1", "20" }, new[] { info.Label_Name.text, info.Label_Type.text, info.Label_Collect.text, info.Label_Price.text });
        Assert.Equal(Color.white, info.Label_NeedLevel.color);
        Assert.Equal(new[] { "Thumbnail_1", "Thumbnail_4" }, info.Group_Environment.Cast<Transform>().Select(c => c.GetComponent<UISprite>().spriteName));
        Click("Panel_Monster_Info/IBtn_Close");

        // The special tab gets a depth of 100 and shows fewer creatures.
        Click("IBtn_Special");
        Assert.Equal(100, Main.Panel_ShowRoom.mTagWiget[2].depth);
        Assert.Null(Find("Monster_3"));
        Click("Monster_1");
        // For a creature not yet opened the info is hidden and the level requirement is red.
        Assert.Equal(new[] { "?", "?", "?" }, new[] { info.Label_Name.text, info.Label_Collect.text, info.Label_Price.text });
        Assert.Equal(Color.red, info.Label_NeedLevel.color);
        Run(Program.Step);
        // The environment sprites change one frame after the info opens.
        Assert.Equal(new[] { "Sprite_1_1", "Sprite_2_1" }, info.Group_Environment.Cast<Transform>().Select(c => c.GetComponent<UISprite>().spriteName));
    }

    [Fact]
    public void HelpPopGoesFromMenuToAPageAndBack()
    {
        EnterGame();
        Click("IBtn_Help");
        Click("Help_3");
        // Choosing help 3 shows its page and title and hides the menu.
        Assert.NotNull(Find("Panel_Help/Page_3"));
        Assert.Equal("帮助3", Main.Panel_Help_Pop.Label_Title.text);
        Assert.Null(Find("Panel_Menu"));
        // The first close goes back to the menu, the second closes the help pop.
        Click("Panel_Help_Pop/IBtn_Close");
        Assert.NotNull(Find("Panel_Menu"));
        Assert.Null(Find("Panel_Help"));
        Click("Panel_Help_Pop/IBtn_Close");
        Assert.Null(Find("Panel_Help_Pop"));
    }

    [Fact]
    public void MiniGamePanelUnlocksByLevelAndSpendsAndRefillsHearts()
    {
        Center.AddMonsterCollectCount(1);
        EnterGame();
        Click("IBtn_LitGame");
        Assert.Equal("已收集1种精灵", Main.Panel_MiniGame.Label_MiniGame3.text);
        // At the default level game 2 is still locked, so its start button leaves the hearts at 3.
        Assert.Equal(1f, Main.Panel_MiniGame.Sprite_Lock_2.alpha);
        GUIPanelMiniGameGroup one = Find("Group_1").GetComponent<GUIPanelMiniGameGroup>();
        GUIPanelMiniGameGroup two = Find("Group_2").GetComponent<GUIPanelMiniGameGroup>();
        Click("Group_2/IBtn_Start_2");
        Assert.Equal(3, two.mHeartCount);

        // One heart left with the timer started 630 s ago: after reopening one heart has come
        // back, giving 2, and the timer shows 9:xx, about 570 s to the next.
        Center.SetInt("Game_Heart_1", 1);
        Center.SetDateTime("Game_Time_1", DateTime.Now.AddSeconds(-630));
        Center.mLevel = 20;
        Click("Panel_MiniGame/IBtn_Close");
        Click("IBtn_LitGame");
        Assert.Equal(0f, Main.Panel_MiniGame.Sprite_Lock_3.alpha);
        Assert.Equal(2, one.mHeartCount);
        Run(1.1f);
        Assert.StartsWith("9:", one.Label_Time.text);

        Center.SetInt("Game_Heart_1", 0);
        // With no hearts, a refill costs 1000 coins; 999 is refused and leads to the gold tab.
        Center.mMoney = 999;
        Click("Group_1/IBtn_Start_1");
        Assert.Equal("体力不足，花1000金币补满？", Message);
        ClickOK();
        Assert.Equal("金币不足，去买金币？", Message);
        ClickOK();
        Assert.NotNull(Find("Panel_Shop/Panel_Gold"));
        // With exactly 1000 the refill fills 3 hearts and leaves 0 coins.
        Center.mMoney = 1000;
        Click("Group_1/IBtn_Start_1");
        ClickOK();
        Assert.Equal(3, one.mHeartCount);
        Assert.Equal(0, Center.mMoney);

        // Fourteen eggs make the scene full, so the game cannot be started.
        for (int i = 0; i < 14; i++) Center.AddEgg(new OEgg { mEggID = 1 });
        Click("Group_1/IBtn_Start_1");
        Assert.Equal("场景已满", Message);
        ClickOK();
        Center.mSceneEggList.Clear();

        // Starting spends a heart at once, while the scene switch comes about a second later.
        Click("Group_1/IBtn_Start_1");
        Assert.Equal(2, one.mHeartCount);
        Assert.Equal("GameMain", GlobalModule.Instance.mLastScene);
        Run(1.1f);
        Assert.Equal("MiniGame_1", GlobalModule.Instance.mLastScene);
    }
}
