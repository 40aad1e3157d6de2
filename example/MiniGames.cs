// The host's mini-game scenes (MiniGame_1, MiniGame_2, MiniGame_3) and the prefabs they load.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Each creature prefab gets its sprite, then a collider, then its behaviour. The colliders are
    /// 120, 60 and 80 square.
    /// </summary>
    static void RegisterMiniGamePrefabs()
    {
        GameObject one = Prefab("Prefabs/MiniGame_1/Sprite_Mini_1", "Sprite_Mini_1");
        one.AddComponent<UISprite>();
        Box(one, 120, 120);
        one.AddComponent<MiniMonsterOne>();
        GameObject two = Prefab("Prefabs/MiniGame_1/Sprite_Mini_2", "Sprite_Mini_2");
        two.AddComponent<UISprite>();
        Box(two, 60, 60);
        two.AddComponent<MiniMonsterTwo>();
        GameObject three = Prefab("Prefabs/MiniGame_1/Sprite_Mini_3", "Sprite_Mini_3");
        three.AddComponent<UISprite>();
        Box(three, 80, 80);
        three.AddComponent<MiniMonsterThree>();
        GameObject bullet = Prefab("Prefabs/MiniGame_1/Mini_Bullet", "Mini_Bullet");
        bullet.AddComponent<UISprite>().spriteName = "Mini_Bullet";
        // The bullet and net colliders are triggers; the net's 600-square box covers most of the
        // screen.
        Box(bullet, 40, 40).isTrigger = true;
        bullet.AddComponent<MiniGameBullet>();
        GameObject net = Prefab("Prefabs/MiniGame_1/Mini_Net", "Mini_Net");
        net.AddComponent<UISprite>().spriteName = "Mini_Net";
        Box(net, 600, 600).isTrigger = true;
        net.AddComponent<MiniGameNet>();
        // The coin sprite for the third mini-game is registered here as well, and its sprite name
        // matches its object name.
        Prefab("Prefabs/MiniGame_3/Sprite_Pop_Coin", "Sprite_Pop_Coin").AddComponent<UISprite>().spriteName = "Sprite_Pop_Coin";
    }

    /// <summary>The camera and the manager's object "UIMiniGame" the three games share.</summary>
    static GameObject MiniGameRoot(out Transform ui)
    {
        // The root has no parent and carries the camera that each manager reads back with
        // GetComponent.
        GameObject root = Obj("UI Root (MiniGame)", null);
        root.AddComponent<Camera>();
        ui = Obj("UIMiniGame", root.transform).transform;
        return root;
    }

    /// <summary>The start, pause and lose panels of the first two games.</summary>
    static GameObject MiniGameRoot(out Transform ui, out GameObject start, out GameObject pause, out GameObject lose)
    {
        // Builds the shared root first, then adds the three panels under UIMiniGame; only
        // Panel_Start begins active.
        GameObject root = MiniGameRoot(out ui);
        start = Obj("Panel_Start", ui);
        pause = Obj("Panel_Pause", ui, false);
        lose = Obj("Panel_Lose", ui, false);
        return root;
    }

    static void Buttons(GameObject target, Transform panel, params string[] handlers)
    {
        // The button name drops every "On" from the handler name, e.g. "OnStartGame" gives
        // "IBtn_StartGame". Replace is case-sensitive, so the lowercase "on" in "OnContinue" stays
        // and gives "IBtn_Continue". Up to three buttons sit at x = -150, 0 and 150 at y = -200.
        for (int i = 0; i < handlers.Length; i++) Button("IBtn_" + handlers[i].Replace("On", ""), panel, target, handlers[i], -150 + i * 150, -200);
    }

    public static GameObject MiniGameOne()
    {
        GameObject root = MiniGameRoot(out Transform ui, out GameObject start, out GameObject pause, out GameObject lose);
        // The manager lives on the UIMiniGame object, which is also the target of every button
        // below.
        MiniGameManagerOne game = ui.gameObject.AddComponent<MiniGameManagerOne>();
        GameObject g = ui.gameObject;
        game.mCamera = root.GetComponent<Camera>();
        // Box first places the background at (0, 0, 0); the assignment then pushes it to depth
        // 100.
        Box(Obj("Texture_Background", ui), 640, 960).transform.localPosition = new Vector3(0, 0, 100);
        // The two scene sprites are kept in order, as indexes 0 and 1.
        game.Scene_Sprite = new[] { Add<UISprite>("Scene_Sprite_1", ui), Add<UISprite>("Scene_Sprite_2", ui) };
        game.Panel_Monsters = Add<UIPanel>("Panel_Monsters", ui).transform;
        game.Panel_Pop = Obj("Panel_Pop", ui).transform;
        game.Label_Money = Label("Label_Money", ui);
        game.Label_Egg_Count = Label("Label_Egg_Count", ui);
        game.Slider_Time = Add<UISlider>("Slider_Time", ui);
        game.Sprite_Cup = Add<UISprite>("Sprite_Cup", ui).transform;
        game.Sprite_Cup.localPosition = new Vector3(0, 320, 0);
        game.Sprite_Left = Add<UISprite>("Sprite_Left", ui).gameObject;
        game.Sprite_Right = Add<UISprite>("Sprite_Right", ui).gameObject;
        // Inactive sprite templates for the gold and egg pickups.
        game.Prefab_Sprite_Gold = Template("Sprite_Gold", ui);
        game.Prefab_Sprite_Egg = Template("Sprite_Egg", ui);
        game.Texture_Left = Add<UITexture>("Texture_Left", start.transform).gameObject;
        game.Texture_Right = Add<UITexture>("Texture_Right", start.transform).gameObject;
        game.Panel_Start = start;
        Buttons(g, start.transform, "OnStartGame");
        game.Panel_Pause = pause;
        // The pause and lose panels each get their own "IBtn_Restart" and "IBtn_Back"; the
        // repeated names sit under different parents.
        Buttons(g, pause.transform, "OnContinue", "OnRestart", "OnBack");
        game.Panel_Lose = lose;
        game.Label_End_Money = Label("Label_End_Money", lose.transform);
        game.Label_End_Egg_Count = Label("Label_End_Egg_Count", lose.transform);
        Buttons(g, lose.transform, "OnRestart", "OnBack");
        // The help panel starts hidden and has a single Next button.
        game.Panel_Help = Obj("Panel_Help", ui, false);
        Buttons(g, game.Panel_Help.transform, "OnNext");
        // The pause button sits at the top right, (270, 430), under UIMiniGame rather than under a
        // panel, so hiding the panels leaves it in place.
        Button("IBtn_Pause", ui, g, "OnBtnPause", 270, 430);
        return root;
    }

    public static GameObject MiniGameTwo()
    {
        // This uses the same frame as MiniGameOne, but has no help panel and no restart button.
        GameObject root = MiniGameRoot(out Transform ui, out GameObject start, out GameObject pause, out GameObject lose);
        MiniGameManagerTwo game = ui.gameObject.AddComponent<MiniGameManagerTwo>();
        GameObject g = ui.gameObject;
        game.mCamera = root.GetComponent<Camera>();
        game.Panel_Parent = Obj("Panel_Parent", ui).transform;
        // Panel_Parent is dropped 480 below the centre. Children placed relative to it, like the
        // net at local y = 200, end up at y = -280 in UIMiniGame.
        game.Panel_Parent.localPosition = new Vector3(0, -480, 0);
        GameObject net = Obj("Texture_Net", game.Panel_Parent);
        net.AddComponent<UITexture>();
        // A 100 by 40 trigger; the same object also holds the texture and MiniCollectNet.
        Box(net, 100, 40, 0, 200).isTrigger = true;
        net.AddComponent<MiniCollectNet>();
        game.Texture_Net = net.transform;
        game.Panel_Pop = Obj("Panel_Pop", game.Panel_Parent).transform;
        game.Bar_Time = Add<UISlider>("Bar_Time", ui);
        game.Label_Money = Label("Label_Money", ui);
        game.Label_EggCount = Label("Label_EggCount", ui);
        game.Prefab_Sprite_Gold = Template("Sprite_Gold", ui);
        game.Prefab_Sprite_Egg = Template("Sprite_Egg", ui);
        game.Texture_Left = Add<UITexture>("Texture_Left", start.transform).gameObject;
        game.Texture_Right = Add<UITexture>("Texture_Right", start.transform).gameObject;
        game.Panel_Start = start;
        Buttons(g, start.transform, "OnStartGame");
        game.Panel_Pause = pause;
        Buttons(g, pause.transform, "OnContinue", "OnBack");
        game.Panel_Lose = lose;
        game.Label_End_Money = Label("Label_End_Money", lose.transform);
        game.Label_End_EggCount = Label("Label_End_EggCount", lose.transform);
        Buttons(g, lose.transform, "OnBack");
        Button("IBtn_Pause", ui, g, "OnBtnPause", 270, 430);
        return root;
    }

    public static GameObject MiniGameThree()
    {
        // The third game uses the simpler root, with no start, pause or lose panels.
        GameObject root = MiniGameRoot(out Transform ui);
        MiniGameManagerThree game = ui.gameObject.AddComponent<MiniGameManagerThree>();
        GameObject g = ui.gameObject;
        game.mCamera = root.GetComponent<Camera>();
        game.Panel_Parent = Obj("Panel_Parent", ui).transform;
        game.Panel_Parent.localPosition = new Vector3(0, -480, 0);
        game.Label_Money = Label("Label_Money", ui);
        game.Sprite_Gold = Add<UISprite>("Sprite_Gold", ui).transform;
        game.Sprite_Gold.localPosition = new Vector3(-200, 430, 0);
        game.Texture_Cannon = Add<UITexture>("Texture_Cannon", game.Panel_Parent).gameObject;
        // The cannon sits at (5, 40) inside Panel_Parent, which is itself offset by -480.
        game.Texture_Cannon.transform.localPosition = new Vector3(5, 40, 0);
        game.Child_Cannon = Add<UISprite>("Child_Cannon", game.Texture_Cannon.transform).gameObject;
        game.Label_Cannon_Level = Label("Label_Cannon_Level", ui);
        // The level buttons are 60 square, at x = -150 and 150 near the bottom. The back button
        // takes the corner the other games use for pause.
        Button("IBtn_Sub", ui, g, "SubLevel", -150, -440, 60);
        Button("IBtn_Add", ui, g, "AddLevel", 150, -440, 60);
        Button("IBtn_Back", ui, g, "OnBack", 270, 430);
        return root;
    }
}
