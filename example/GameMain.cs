// The host's GameMain scene and the prefabs and art its scripts load by path.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>A prefab: registered under its path, out of the scene; Instantiate copies it.</summary>
    public static GameObject Prefab(string path, string name)
    {
        // path is the lookup key and name is only the object's name, e.g. key
        // "Prefabs/MonsterSprite" for an object called "MonsterSprite".
        GameObject go = new GameObject(name);
        Host.RegisterAsset(path, go);
        return go;
    }

    /// <summary>
    /// Gives go a width by height collider one unit deep and always moves go to (x, y, 0) in its
    /// parent. A caller that needs another depth must set localPosition again afterwards. The
    /// collider is returned so a call can chain isTrigger or reach its transform.
    /// </summary>
    static BoxCollider Box(GameObject go, float width, float height, float x = 0, float y = 0)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(width, height, 1);
        go.transform.localPosition = new Vector3(x, y, 0);
        return box;
    }

    static void RegisterMainPrefabs()
    {
        GameObject monster = Prefab("Prefabs/MonsterSprite", "MonsterSprite");
        MonsterLogic monsterLogic = monster.AddComponent<MonsterLogic>();
        Box(monster, 80, 80);
        // The animation sits on a child named "Animation", and the renderer goes onto that same
        // child, not onto the prefab root.
        monsterLogic.mAnimation = Add<EasyMotion2D.SpriteAnimation>("Animation", monster.transform);
        monsterLogic.mAnimation.gameObject.AddComponent<EasyMotion2D.SpriteRenderer>();

        GameObject egg = Prefab("Prefabs/MonsterEgg", "MonsterEgg");
        MonsterEggLogic eggLogic = egg.AddComponent<MonsterEggLogic>();
        Box(egg, 60, 60);
        eggLogic.mAnimation = Add<EasyMotion2D.SpriteAnimation>("Animation", egg.transform);
        eggLogic.mAnimation.gameObject.AddComponent<EasyMotion2D.SpriteRenderer>();

        GameObject food = Prefab("Prefabs/Object_Food", "Object_Food");
        Box(food, 30, 30);
        food.AddComponent<FoodLogic>().Sprite_Food = Add<UISprite>("Sprite_Food", food.transform);

        Prefab("Prefabs/Label_Tips", "Label_Tips").AddComponent<UILabel>();
        Prefab("Prefabs/Sprite_Pop_Text", "Sprite_Pop_Text").AddComponent<UISprite>();
        Prefab("Prefabs/Effect/Effect_Smoke", "Effect_Smoke").AddComponent<UISprite>().spriteName = "Effect_Smoke";
        Prefab("Prefabs/GUI/Main_Fly_Coin", "Main_Fly_Coin").AddComponent<UISprite>().spriteName = "Main_Fly_Coin";
        Prefab("Prefabs/MiniGame_3/Label_Pop_Coin", "Label_Pop_Coin").AddComponent<UILabel>();

        // The bottle's walls: boxes named "Collider" that the creatures bounce on.
        GameObject walls = Prefab("Prefabs/Bottle_Collider", "Bottle_Collider");
        // Inner walls: 40 by 760 posts at x = -270 and 270, and 580 by 40 bars at y = 360 and
        // -360. The 580 by 760 span matches the bottle texture size below.
        Box(Obj("Collider", walls.transform), 40, 760, -270, 0);
        Box(Obj("Collider", walls.transform), 40, 760, 270, 0);
        Box(Obj("Collider", walls.transform), 580, 40, 0, 360);
        Box(Obj("Collider", walls.transform), 580, 40, 0, -360);
        // Registers Theme/Theme_1 through Theme/Theme_14, each with a 640 by 960 background and a
        // 580 by 760 bottle texture.
        for (int i = 1; i <= 14; i++)
        {
            SceneGroup group = new SceneGroup { name = "Theme_" + i };
            group.mTextureBG = new Texture2D(640, 960) { name = "Theme_BG_" + i };
            group.mTextureBottle = new Texture2D(580, 760) { name = "Theme_Bottle_" + i };
            // Every theme points at the same walls prefab, so all fourteen share one collider
            // layout.
            group.mCollider = walls;
            Host.RegisterAsset("Theme/Theme_" + i, group);
        }
    }

    public static GameObject GameMain()
    {
        GameObject root = Obj("UI Root (GameMain)", null);
        GameMainManager main = Add<GameMainManager>("GameMain", root.transform);
        GameObject m = main.gameObject;
        Transform t = main.transform;
        // The camera lives on the root, not on the GameMain object.
        main.Camera_Main = root.AddComponent<Camera>();
        main.Texture_BG = Add<UITexture>("Texture_BG", t);
        Transform bottle = Obj("Bottle", t).transform;
        main.Texture_Bottle = Add<UITexture>("Texture_Bottle", bottle);
        main.Panel_Monsters = Obj("Panel_Monsters", t).transform;
        main.Panel_Pop = Obj("Panel_Pop", t).transform;

        main.Label_Level = Label("Label_Level", t);
        main.Label_Experience = Label("Label_Experience", t);
        main.Bar_Experience = Add<UISlider>("Bar_Experience", t);
        // The money label is the only label here with starting text, "0".
        main.Label_Money = Label("Label_Money", t, "0");
        // The 120-square gold button and Sprite_Coin share the point (200, 440).
        Button("Group_Gold", t, m, "ShowGoldPanel", 200, 440, 120);
        main.Sprite_Coin = Add<UISprite>("Sprite_Coin", t).transform;
        main.Sprite_Coin.localPosition = new Vector3(200, 440, 0);
        main.Label_Tick = Label("Label_Tick", t);
        main.Bar_Water = Add<UISlider>("Bar_Water", t);
        main.Sprite_NeedWater_Tips = Add<UISprite>("Sprite_NeedWater_Tips", t).gameObject;
        // The sprite component is fetched back from the stored GameObject so its sprite name can
        // be set.
        main.Sprite_NeedWater_Tips.GetComponent<UISprite>().spriteName = "Game_need_water";
        main.Label_Sprites = Label("Label_Sprites", t);
        main.Label_Theme = Label("Label_Theme", t);
        main.Input_Create = Add<UIInput>("Input_Create", t);
        main.Texture_LvUp = Add<UITexture>("Texture_LvUp", t);
        // The level-up texture and the collect hand start fully transparent.
        main.Texture_LvUp.alpha = 0;
        main.Hand_Collect_Sprite = Add<UISprite>("Hand_Collect_Sprite", t);
        main.Hand_Collect_Sprite.alpha = 0;
        main.Sprite_Talk = Obj("Sprite_Talk", t);
        main.Label_Sprite_Talk = Label("Label_Sprite_Talk", main.Sprite_Talk.transform);
        // Sprite_Die is a plain object, not a component, so it is made with new instead of Add.
        main.Sprite_Die = new EasyMotion2D.Sprite { name = "Sprite_Die" };
        main.Texture_Colliders = new GameObject[4];
        // Four inactive textures named Texture_Collider_1 to Texture_Collider_4, stored at indexes
        // 0 to 3.
        for (int i = 0; i < 4; i++) main.Texture_Colliders[i] = Add<UITexture>("Texture_Collider_" + (i + 1), t, false).gameObject;

        // The top row sits at y = 420 and the bottom row at y = -420, 100 apart starting from x =
        // -250. Every button sends its message to the GameMain object m.
        Button("IBtn_AddEgg", t, m, "AddNormalRandom", -250, 420);
        Button("IBtn_Help", t, m, "ShowHelpPop", -150, 420);
        main.IBtn_Mail = Button("IBtn_Mail", t, m, "OpenPanelMail", -50, 420);
        main.Sprite_Mail_Count = Add<UISprite>("Sprite_Mail_Count", main.IBtn_Mail.transform);
        main.Label_Mail_Count = Label("Label_Mail_Count", main.IBtn_Mail.transform);
        main.IBtn_Share = Button("IBtn_Share", t, m, "OpenPanelShare", 50, 420);
        Button("IBtn_Food", t, m, "OnIBtnFood", -250, -420);
        Button("IBtn_Water", t, m, "OnIBtnWater", -150, -420);
        Button("IBtn_Shop", t, m, "OpenPanelShop", -50, -420);
        Button("IBtn_ShowRoom", t, m, "OpenPanelShowRoom", 50, -420);
        // GetComponent finds a UISprite because Button always adds one.
        main.Hand_Btn_Sprite = Button("IBtn_Hand", t, m, "OnBtnCollectHand", 150, -420).GetComponent<UISprite>();
        Button("IBtn_LitGame", t, m, "OnBtnLitGame", 250, -420);

        // The food and water panels start hidden.
        main.Panel_Foods = Obj("Panel_Foods", t, false);
        for (int i = 1; i <= 5; i++)
        {
            GameObject button = Obj("IBtn_Food_" + i, main.Panel_Foods.transform);
            // Five 80-square buttons at x = -300 + i * 100, so -200, -100, 0, 100 and 200 at y =
            // -330. Their food IDs run from 1 to 5 and match the names.
            Box(button, 80, 80, -300 + i * 100, -330);
            GUIMainFoodBtn food = button.AddComponent<GUIMainFoodBtn>();
            food.mFoodID = i;
            food.Label_Count = Label("Label_Count", button.transform);
        }
        main.Panel_Water = Obj("Panel_Water", t, false);
        // The five water buttons use the same x positions as the food buttons and all send
        // "UseWater"; only their names differ.
        for (int i = 1; i <= 5; i++) Button("IBtn_PeiYangYe_" + i, main.Panel_Water.transform, m, "UseWater", -300 + i * 100, -330);

        // GameMainPanels is the partial method implemented in Panels.cs, which builds the panels
        // and the tutorial. It must run after Bar_Experience is assigned, because it parents a
        // sprite to that bar.
        GameMainPanels(main);
        return root;
    }

    static partial void GameMainPanels(GameMainManager main);
}
