// The host's GameMain panels: shop, show room, creature info, help pop and the mini-game panel.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// An inactive object with a UISprite, kept as a source for copies; because it is inactive, it
    /// does not render.
    /// </summary>
    static GameObject Template(string name, Transform parent)
    {
        GameObject go = Obj(name, parent, false);
        go.AddComponent<UISprite>();
        return go;
    }

    static partial void GameMainPanels(GameMainManager main)
    {
        Transform t = main.transform;
        // This needs Bar_Experience to be set already; GameMain assigns it before making this
        // call.
        Obj("Sprite (Game_blood_3)", main.Bar_Experience.transform).AddComponent<UISprite>();
        // Each builder returns its panel, which is then stored on main.
        main.Panel_Shop = Shop(t);
        main.Panel_ShowRoom = ShowRoom(t);
        main.Panel_Monster_Info = MonsterInfo(t);
        main.Panel_Help_Pop = HelpPop(t);
        main.Panel_MiniGame = MiniGame(t);
        // The tutorial is parented to main's parent, the UI root, which makes it a sibling of the
        // GameMain object rather than a child.
        Help(main.transform.parent);
        // The net panels come last, after the shop and the other panels.
        NetPanels(main);
    }

    static partial void NetPanels(GameMainManager main);

    static GUIPanelShop Shop(Transform parent)
    {
        GUIPanelShop shop = Add<GUIPanelShop>("Panel_Shop", parent, false);
        GameObject s = shop.gameObject;
        // The shop stores its own transform as Panel_Shop.
        shop.Panel_Shop = shop.transform;
        Button("IBtn_Close", Obj("Panel_Background", shop.transform).transform, s, "ClosePanel", 280, 400);
        // For each tab, its sprite is added and then its label. That gives six widgets: index 2 *
        // i is tab i's sprite and 2 * i + 1 is its label.
        List<UIWidget> tags = new List<UIWidget>();
        string[] tabs = { "Food", "Scene", "Gold" };
        for (int i = 0; i < 3; i++)
        {
            // The tabs Tab_Food, Tab_Scene and Tab_Gold sit at x = -200, 0 and 200 on y = 300 and
            // send ShowFood, ShowScene and ShowGold.
            GameObject tab = Button("Tab_" + tabs[i], shop.transform, s, "Show" + tabs[i], -200 + i * 200, 300);
            tags.Add(tab.GetComponent<UISprite>());
            tags.Add(Label("Label_Tab", tab.transform, tabs[i]));
        }
        shop.mTagWiget = tags.ToArray();
        // The panel order matches the tab order, and only the food panel starts visible.
        Transform food = Obj("Panel_Food", shop.transform).transform;
        Transform scene = Obj("Panel_Scene", shop.transform, false).transform;
        Transform gold = Obj("Panel_Gold", shop.transform, false).transform;
        shop.Panel_Panels = new[] { food, scene, gold };

        // The food detail popup starts hidden and lives under the shop, not under the food panel.
        GUIPanelFoodInfo info = Add<GUIPanelFoodInfo>("Panel_Food_Info", shop.transform, false);
        shop.Panel_Food_Info = info;
        info.Sprite_Food = Add<UISprite>("Sprite_Food", info.transform);
        info.Label_Count = Label("Label_Count", info.transform);
        info.Label_Money = Label("Label_Money", info.transform);
        info.Label_Info = Label("Label_Info", info.transform);
        Button("IBtn_Buy", info.transform, info.gameObject, "OnBtnBuy", 0, -150);
        Button("IBtn_Close", info.transform, info.gameObject, "ClosePanel", 200, 150);
        List<GameObject> foodButtons = new List<GameObject>();
        for (int i = 1; i <= 5; i++)
        {
            GameObject button = Obj("Btn_Food_" + i, food);
            // Five 100-square buttons at x = -200 to 200 on y = 100, with IDs 1 to 5; each one
            // also points back to the shop.
            Box(button, 100, 100, -300 + i * 100, 100);
            GUIShopFoodBtn foodButton = button.AddComponent<GUIShopFoodBtn>();
            foodButton.mFoodID = i;
            foodButton.Label_Count = Label("Label_Count", button.transform);
            foodButton.Label_Money = Label("Label_Money", button.transform);
            foodButton.Panel_Shop = shop;
            foodButtons.Add(button);
        }
        // The info popup keeps the button objects in ID order, so ID i is at index i - 1.
        info.Btns = foodButtons.ToArray();

        // GUIPanelScene is added to the inactive Panel_Scene object itself, and its page buttons
        // target that same object.
        GUIPanelScene scenes = scene.gameObject.AddComponent<GUIPanelScene>();
        scenes.Label_Page = Label("Label_Page", scene);
        Button("IBtn_Left", scene, scene.gameObject, "OnBtnLeft", -250, -250);
        Button("IBtn_Right", scene, scene.gameObject, "OnBtnRight", 250, -250);
        GUIPanelSceneInfo sceneInfo = Add<GUIPanelSceneInfo>("Panel_Scene_Info", shop.transform, false);
        sceneInfo.Panel_Scene = scenes;
        sceneInfo.Sprite_Icon = Add<UISprite>("Sprite_Icon", sceneInfo.transform);
        sceneInfo.Label_Info = Label("Label_Info", sceneInfo.transform);
        sceneInfo.Label_Money = Label("Label_Money", sceneInfo.transform);
        GameObject buy = Button("IBtn_Buy", sceneInfo.transform, sceneInfo.gameObject, "OnBuy", 0, -150);
        // The buy button gets its own label child, which the popup stores as Label_Btn_Text.
        sceneInfo.Label_Btn_Text = Label("Label_Btn_Text", buy.transform);
        Button("IBtn_Close", sceneInfo.transform, sceneInfo.gameObject, "ClosePanel", 200, 150);
        // Six slots in a 3 by 2 grid, at x = -170 + (i % 3) * 170 and y = 150 - (i / 3) * 200; for
        // example, i = 4 lands at (0, -50). Every slot shares the one sceneInfo popup.
        scenes.Scene_Btns = new GUIPanelSceneBtn[6];
        for (int i = 0; i < 6; i++)
        {
            GameObject slot = Obj("Btn_Scene_" + (i + 1), scene);
            Box(slot, 150, 150, -170 + (i % 3) * 170, 150 - (i / 3) * 200);
            GUIPanelSceneBtn sceneButton = slot.AddComponent<GUIPanelSceneBtn>();
            sceneButton.Sprite_Icon = Add<UISprite>("Sprite_Icon", slot.transform);
            sceneButton.Label_Money = Label("Label_Money", slot.transform);
            sceneButton.Label_Tips = Label("Label_Tips", slot.transform);
            sceneButton.Panel_Info = sceneInfo;
            scenes.Scene_Btns[i] = sceneButton;
        }

        for (int i = 1; i <= 4; i++)
        {
            GameObject slot = Obj("IBtn_Gold_" + i, gold);
            // Four 120-square slots at x = -180, -60, 60 and 180 on y = 0, with gold IDs 1 to 4.
            // Each has a currency label that starts as "¥".
            Box(slot, 120, 120, -300 + i * 120, 0);
            GUIGoldBtn goldButton = slot.AddComponent<GUIGoldBtn>();
            goldButton.mGoldID = i;
            goldButton.Label_Money_Icon = Label("Label_Money_Icon", slot.transform, "¥");
            goldButton.Label_Money = Label("Label_Money", slot.transform);
            goldButton.Label_Gold = Label("Label_Gold", slot.transform);
        }
        return shop;
    }

    static GUIPanelShowRoom ShowRoom(Transform parent)
    {
        GUIPanelShowRoom room = Add<GUIPanelShowRoom>("Panel_ShowRoom", parent, false);
        GameObject r = room.gameObject;
        // Two tabs at x = -100 and 100; the mTagWiget array below keeps the shop's sprite, label,
        // sprite, label order.
        GameObject normal = Button("IBtn_Normal", room.transform, r, "ShowNormal", -100, 350);
        GameObject special = Button("IBtn_Special", room.transform, r, "ShowSpecial", 100, 350);
        room.mTagWiget = new UIWidget[] { normal.GetComponent<UISprite>(), Label("Label_Tab", normal.transform),
            special.GetComponent<UISprite>(), Label("Label_Tab", special.transform) };
        // The show room has no sub-panels, so this is an empty array rather than null.
        room.Panel_Panels = new Transform[0];
        room.Label_Page = Label("Label_Page", room.transform);
        Button("IBtn_Left", room.transform, r, "PreviousPage", -250, -300);
        Button("IBtn_Right", room.transform, r, "NextPage", 250, -300);
        Button("IBtn_Close", room.transform, r, "ClosePanel", 280, 400);
        room.mMonsters = new List<GameObject>();
        // Nine slots in a 3 by 3 grid, at x = -170 + (i % 3) * 170 and y = 200 - (i / 3) * 170,
        // giving rows at 200, 30 and -140. For example, i = 5 sits at (170, 30). mMonsters lists
        // the slots in that order.
        for (int i = 0; i < 9; i++)
        {
            GameObject slot = Obj("Monster_" + (i + 1), room.transform);
            Box(slot, 150, 150, -170 + (i % 3) * 170, 200 - (i / 3) * 170);
            GUIMonsterShowRoom monster = slot.AddComponent<GUIMonsterShowRoom>();
            monster.Label_Name = Label("Label_Name", slot.transform);
            monster.Sprite_Icon = Add<UISprite>("Sprite_Icon", slot.transform);
            room.mMonsters.Add(slot);
        }
        return room;
    }

    static GUIPanelMonsterInfo MonsterInfo(Transform parent)
    {
        GUIPanelMonsterInfo info = Add<GUIPanelMonsterInfo>("Panel_Monster_Info", parent, false);
        Transform t = info.transform;
        info.Sprite_Icon = Add<UISprite>("Sprite_Icon", t);
        info.Label_Name = Label("Label_Name", t);
        info.Label_Type = Label("Label_Type", t);
        info.Label_Level = Label("Label_Level", t);
        info.Label_Collect = Label("Label_Collect", t);
        info.Label_Price = Label("Label_Price", t);
        // The need-level label starts with the text "Lv".
        info.Label_NeedLevel = Label("Label_NeedLevel", t, "Lv");
        info.Group_Environment = Obj("Group_Environment", t).transform;
        // Two hidden sprite templates are stored next to the active Group_Environment parent.
        info.Prefab_Environment = Template("Prefab_Environment", t);
        info.Prefab_Sprite = Template("Prefab_Sprite", t);
        Button("IBtn_Close", t, info.gameObject, "ClosePanel", 250, 250);
        return info;
    }

    static GUIPanelHelpPop HelpPop(Transform parent)
    {
        GUIPanelHelpPop help = Add<GUIPanelHelpPop>("Panel_Help_Pop", parent, false);
        GameObject h = help.gameObject;
        // The menu starts shown and the help pages start hidden.
        help.Panel_Menu = Obj("Panel_Menu", help.transform);
        help.Panel_Help = Obj("Panel_Help", help.transform, false);
        help.Label_Title = Label("Label_Title", help.Panel_Help.transform);
        help.Panel_Help_List = new GameObject[4];
        for (int i = 1; i <= 4; i++)
        {
            // Four menu buttons at y = 100, 0, -100 and -200 all send "OnMenuClick" and differ
            // only in their names. Page i is stored at index i - 1, starts hidden, and its label
            // text is "Help_Pop_" followed by the number.
            Button("Help_" + i, help.Panel_Menu.transform, h, "OnMenuClick", 0, 200 - i * 100);
            help.Panel_Help_List[i - 1] = Obj("Page_" + i, help.Panel_Help.transform, false);
            Label("Label_Page", help.Panel_Help_List[i - 1].transform, "Help_Pop_" + i);
        }
        Button("IBtn_Close", help.transform, h, "ClosePanel", 250, 350);
        return help;
    }

    static GUIPanelMiniGame MiniGame(Transform parent)
    {
        GUIPanelMiniGame panel = Add<GUIPanelMiniGame>("Panel_MiniGame", parent, false);
        Transform t = panel.transform;
        panel.Label_MiniGame3 = Label("Label_MiniGame3", t);
        panel.Sprite_Lock_2 = Add<UISprite>("Sprite_Lock_2", t);
        // The lock labels start as "Lv10" and "Lv20".
        panel.Label_Lock_2 = Label("Label_Lock_2", t, "Lv10");
        panel.Sprite_Lock_3 = Add<UISprite>("Sprite_Lock_3", t);
        panel.Label_Lock_3 = Label("Label_Lock_3", t, "Lv20");
        Button("IBtn_Close", t, panel.gameObject, "ClosePanel", 250, 400);
        for (int g = 1; g <= 3; g++)
        {
            GUIPanelMiniGameGroup group = Add<GUIPanelMiniGameGroup>("Group_" + g, t);
            // The groups sit at y = 100, -100 and -300 for g = 1, 2 and 3, and each is given its
            // game index g.
            group.transform.localPosition = new Vector3(0, 300 - g * 200, 0);
            group.mGameIndex = g;
            group.SpriteList = new UISprite[3];
            // Each group holds three sprites, named Game_blood_1 to Game_blood_3.
            for (int i = 0; i < 3; i++) group.SpriteList[i] = Add<UISprite>("Sprite (Game_blood_" + (i + 1) + ")", group.transform);
            // A 140-square start button at (200, 0) inside the group, sending "OnEnterGame" to the
            // group.
            group.IBtn_Start = Button("IBtn_Start_" + g, group.transform, group.gameObject, "OnEnterGame", 200, 0, 140);
            group.Label_Time = Label("Label_Time", group.transform);
            // The moving heart starts hidden.
            group.Sprite_Heart_Move = Add<UISprite>("Sprite_Heart_Move", group.transform, false);
        }
        return panel;
    }

    /// <summary>The tutorial: a mask over the screen, a talk bubble, and a box whose tap moves on.</summary>
    static void Help(Transform parent)
    {
        HelpManager help = Add<HelpManager>("HelpManager", parent);
        help.Collider_Back = Obj("Collider_Back", help.transform);
        // The back collider is 770 by 1140, larger than the 640 by 960 theme background. Box puts
        // it at the origin, and this line then sets its depth to -40.
        Box(help.Collider_Back, 770, 1140).transform.localPosition = new Vector3(0, 0, -40);
        // The next-step collider is a Button of size 1140, so it is 1140 square, and its depth is
        // then set to -50. The two boxes therefore sit at different depths.
        help.Collider_Next = Button("Collider_Next", help.transform, help.gameObject, "OnNextStep", 0, 0, 1140);
        help.Collider_Next.transform.localPosition = new Vector3(0, 0, -50);
        help.Texture_Mask = Add<UITexture>("Texture_Mask", help.transform);
        help.Sprite_Talk = Obj("Sprite_Talk", help.transform);
        help.Back_Talk = Add<UISprite>("Back_Talk", help.Sprite_Talk.transform);
        help.Label_Talk = Label("Label_Talk", help.Sprite_Talk.transform);
    }

    static void RegisterAtlas()
    {
        // The atlas prefab is keyed "NGUISpriteAtlas", with no folder prefix.
        Prefab("NGUISpriteAtlas", "NGUISpriteAtlas").AddComponent<UIAtlas>();
    }
}
