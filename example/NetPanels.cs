// The host's GameMain panels for mail and sharing, and the rows they load by path.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Shorthand for a UISprite on a new active child.
    /// </summary>
    static UISprite Sprite(string name, Transform parent) { return Add<UISprite>(name, parent); }

    static void RegisterNetPrefabs()
    {
        // The mail row carries an egg group and a money group, both active when built. Its
        // IBtn_Use sends "BtnUseSelf" to the row's own object.
        GameObject mail = Prefab("Prefabs/GUI/GUI_Mail_Item", "GUI_Mail_Item");
        GUIPanelMailItem item = mail.AddComponent<GUIPanelMailItem>();
        item.Label_Info = Label("Label_Info", mail.transform);
        item.Group_Egg_Info = Obj("Group_Egg_Info", mail.transform);
        item.Spr_Egg = Sprite("Spr_Egg", item.Group_Egg_Info.transform);
        item.Spr_Egg_Mother = Sprite("Spr_Egg_Mother", item.Group_Egg_Info.transform);
        item.Label_Generation = Label("Label_Generation", item.Group_Egg_Info.transform);
        item.Group_Money_Info = Obj("Group_Money_Info", mail.transform);
        item.Label_Money = Label("Label_Money", item.Group_Money_Info.transform);
        Button("IBtn_Use", mail.transform, mail, "BtnUseSelf", 200, 0);

        GameObject friend = Prefab("Prefabs/GUI/IBtn_Friend", "IBtn_Friend");
        GUIPanelFriendBtn friendButton = friend.AddComponent<GUIPanelFriendBtn>();
        friendButton.Label_Name = Label("Label_Name", friend.transform);
        friendButton.Label_Level = Label("Label_Level", friend.transform);
        friendButton.Texture_Head = Add<UITexture>("Texture_Head", friend.transform);
        // IBtn_Get is a plain object holding a Background sprite, with no collider or message.
        // IBtn_Send is a full button that sends "OnSendEgg" to the row and also gets a Background
        // sprite child.
        Sprite("Background", Obj("IBtn_Get", friend.transform).transform);
        Sprite("Background", Button("IBtn_Send", friend.transform, friend, "OnSendEgg", 200, 0).transform);

        // Builds the two egg rows with the same children; only the component type and the use or
        // share handler differ.
        foreach (string name in new[] { "GUI_Scene_Egg", "GUI_Share_Egg" })
        {
            GameObject row = Prefab("Prefabs/GUI/" + name, name);
            Transform t = row.transform;
            // The string comparison picks GUIPanelSceneEgg for the first name and GUIPanelShareEgg
            // for any other.
            if (name == "GUI_Scene_Egg")
            {
                GUIPanelSceneEgg egg = row.AddComponent<GUIPanelSceneEgg>();
                egg.Spr_Egg = Sprite("Spr_Egg", t);
                egg.Spr_Egg_Mother = Sprite("Spr_Egg_Mother", t);
                egg.Label_Generation = Label("Label_Generation", t);
                egg.Label_Info = Label("Label_Info", t);
                Button("IBtn_Share", t, row, "BtnShare", 200, 0);
            }
            else
            {
                GUIPanelShareEgg egg = row.AddComponent<GUIPanelShareEgg>();
                egg.Spr_Egg = Sprite("Spr_Egg", t);
                egg.Spr_Egg_Mother = Sprite("Spr_Egg_Mother", t);
                egg.Label_Generation = Label("Label_Generation", t);
                egg.Label_Info = Label("Label_Info", t);
                Button("IBtn_Use", t, row, "UseEgg", 200, 0);
            }
        }
    }

    /// <summary>
    /// This runs last in GameMainPanels, and every panel built here starts inactive under the
    /// GameMain object.
    /// </summary>
    static partial void NetPanels(GameMainManager main)
    {
        Transform t = main.transform;
        GUIPanelMail mail = Add<GUIPanelMail>("Panel_Mail", t, false);
        // The mail panel gets a back reference to the manager, and the manager also stores the
        // panel.
        mail.mManager = main;
        mail.Label_ID = Label("Label_ID", mail.transform);
        mail.Label_Empty = Label("Label_Empty", mail.transform);
        mail.Panel_MailList = Add<UIScrollView>("Panel_MailList", mail.transform).transform;
        Button("IBtn_Refresh", mail.transform, mail.gameObject, "OnBtnRefresh", -200, 400);
        Button("IBtn_Close", mail.transform, mail.gameObject, "ClosePanel", 250, 400);
        main.Panel_Mail = mail;

        GUIPanelSharePop pop = Add<GUIPanelSharePop>("Panel_Share_Pop", t, false);
        pop.Panel_Friend = Add<UIPanel>("Panel_Friend", pop.transform);
        // Three share buttons sit at x = -200, 0 and 200 along y = -350, each sending its own
        // handler to the pop.
        Button("IBtn_WechatSession", pop.transform, pop.gameObject, "OnShareToWechatSession", -200, -350);
        Button("IBtn_WechatTimeline", pop.transform, pop.gameObject, "OnShareToWechat", 0, -350);
        Button("IBtn_Weibo", pop.transform, pop.gameObject, "OnShareToWeibo", 200, -350);
        Button("IBtn_Close", pop.transform, pop.gameObject, "ClosePanel", 250, 400);
        main.Panel_SharePop = pop;

        GUIPanelSelectEgg select = Add<GUIPanelSelectEgg>("Panel_SelectEgg", t, false);
        select.Panel_EggList = Add<UIScrollView>("Panel_EggList", select.transform).transform;
        Button("IBtn_Refresh", select.transform, select.gameObject, "OnBtnRefresh", -200, 400);
        Button("IBtn_Close", select.transform, select.gameObject, "ClosePanel", 250, 400);
        main.Panel_SelectEgg = select;

        GUIPanelShare share = Add<GUIPanelShare>("Panel_Share", t, false);
        share.Panel_EggList = Add<UIScrollView>("Panel_EggList", share.transform).transform;
        // The share panel's sub-panel and tab-widget arrays are empty rather than null.
        share.Panel_Panels = new Transform[0];
        share.mTagWiget = new UIWidget[0];
        Button("IBtn_TabLive", share.transform, share.gameObject, "OnTabLive", -100, 400);
        Button("IBtn_TabShare", share.transform, share.gameObject, "OnTabShare", 100, 400);
        Button("IBtn_Refresh", share.transform, share.gameObject, "OnBtnRefresh", -250, 400);
        Button("IBtn_Close", share.transform, share.gameObject, "ClosePanel", 250, 400);
        // This button is parented to the GameMain object, not to the share panel, so it stays
        // visible while the panel is hidden. It sends "ShowPanel" to the share panel.
        Button("IBtn_SharedEggs", t, share.gameObject, "ShowPanel", 120, 420);
    }
}
