// The host's scenes: the objects the scripts reference or find, named as the code names them; no scene files.
using System;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Scenes are registered as builder methods, while each Register...Prefabs call builds its
    /// prefabs immediately. Boot is not among the registered scenes.
    /// </summary>
    public static void Register()
    {
        Host.RegisterScene("Title", Title);
        Host.RegisterScene("GameMain", GameMain);
        RegisterMainPrefabs();
        RegisterAtlas();
        Host.RegisterScene("DemoTest", DemoTestScene);
        RegisterDemoPrefabs();
        Host.RegisterScene("MiniGame_1", MiniGameOne);
        Host.RegisterScene("MiniGame_2", MiniGameTwo);
        Host.RegisterScene("MiniGame_3", MiniGameThree);
        RegisterMiniGamePrefabs();
        RegisterNetPrefabs();
    }

    /// <summary>
    /// New objects start at the origin. With a parent they are attached through transform.parent,
    /// and a null parent leaves them at the top level. SetActive runs after the parent is set, and
    /// components added to an inactive object wait for activation before Awake runs.
    /// </summary>
    public static GameObject Obj(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent;
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(string name, Transform parent, bool active = true) where T : Component
    {
        // Each call makes one new named object carrying one component of type T; active defaults
        // to true.
        return Obj(name, parent, active).AddComponent<T>();
    }

    public static UILabel Label(string name, Transform parent, string text = "")
    {
        // The text defaults to the empty string rather than null.
        UILabel label = Add<UILabel>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>A button: a box to tap, and UIButtonMessage to the handler its name implies.</summary>
    public static GameObject Button(string name, Transform parent, GameObject target, string functionName, float x = 0, float y = 0, float size = 80)
    {
        // The sprite name always equals the object name, e.g. "IBtn_Shop". The collider is size by
        // size, 80 square by default, and one unit deep.
        GameObject go = Obj(name, parent);
        go.transform.localPosition = new Vector3(x, y, 0);
        go.AddComponent<UISprite>().spriteName = name;
        go.AddComponent<BoxCollider>().size = new Vector3(size, size, 1);
        UIButtonMessage message = go.AddComponent<UIButtonMessage>();
        message.target = target;
        message.functionName = functionName;
        return go;
    }

    /// <summary>The boot scene: GlobalModule with its panels and net client, and OOAudioPlayer.</summary>
    public static GameObject Boot()
    {
        GameObject root = Obj("GlobalModule", null);
        root.AddComponent<UIRoot>();
        root.AddComponent<AutoScale>();
        root.AddComponent<Camera>();
        root.AddComponent<IAPManager>();
        // The root carries UIRoot, AutoScale, the camera, IAPManager and GlobalModule together.
        GlobalModule global = root.AddComponent<GlobalModule>();
        global.Panel_Loading = Add<UIPanel>("Panel_Loading", root.transform);

        // The message box starts hidden; OK sits at the centre and Cancel at (100, -80).
        MessageBox box = Add<MessageBox>("MessageBox", root.transform, false);
        box.Label_Title = Label("Label_Title", box.transform);
        box.Label_Msg = Label("Label_Msg", box.transform);
        box.Btn_OK = Button("Btn_OK", box.transform, box.gameObject, "OnClickOK");
        box.Label_OK_Text = Label("Label_OK_Text", box.Btn_OK.transform);
        box.Btn_Cancel = Button("Btn_Cancel", box.transform, box.gameObject, "OnClickCancel", 100, -80);
        box.Label_Cancel_Text = Label("Label_Cancel_Text", box.Btn_Cancel.transform);
        global.mMessageBox = box;

        GUIWelcomePop welcome = Add<GUIWelcomePop>("Panel_Welcome", root.transform);
        welcome.transform.localPosition = new Vector3(0, 5, 0);
        welcome.Label_Name = Label("Label_Name", welcome.transform);
        welcome.Texture_Head = Add<UITexture>("Texture_Head", welcome.transform);
        global.Panel_Welcome = welcome;
        // The mask object starts hidden, and its texture component is added after the object is
        // stored.
        global.Texture_Mask = Obj("Texture_Mask", root.transform, false);
        global.Texture_Mask.AddComponent<UITexture>();
        global.mNet = Add<MonsterCraftNet>("Net", root.transform);

        // The audio player has no parent, so it stands beside GlobalModule rather than under it.
        // Music uses a source on its own object, and effects use four children, Sound_0 to
        // Sound_3.
        OOAudioPlayer audio = Add<OOAudioPlayer>("OOAudioPlayer", null);
        audio.BGMPlayer = audio.gameObject.AddComponent<AudioSource>();
        audio.SEPlayers = new AudioSource[4];
        for (int i = 0; i < audio.SEPlayers.Length; i++) audio.SEPlayers[i] = Add<AudioSource>("Sound_" + i, audio.transform);
        return root;
    }

    public static GameObject Title()
    {
        GameObject root = Obj("UI Root (Title)", null);
        root.AddComponent<UIPanel>();
        GUITitle title = Add<GUITitle>("UITitle", root.transform);
        GameObject t = title.gameObject;
        title.Texture_Head = Add<UITexture>("Texture_Head", title.transform);
        // The login button hangs under the head texture, 200 units below it.
        Button("IBtn_Login", title.Texture_Head.transform, t, "OnBtnLogin", 0, -200, 160);
        title.Input_Name = Add<UIInput>("Input_Name", title.transform);
        Button("IBtn_Start", title.transform, t, "OnEnterGame", 0, -100, 200);
        GameObject option = Button("IBtn_Option", title.transform, t, "OnOption", 260, -420);
        // The option buttons live in Group_Option, inside their own Panel_Option.
        Transform options = Obj("Group_Option", Add<UIPanel>("Panel_Option", title.transform).transform).transform;
        title.Spr_Music = Button("IBtn_Music", options, t, "OnMusic").GetComponent<UISprite>();
        title.Spr_Music_X = Add<UISprite>("Sprite_X", title.Spr_Music.transform);
        title.Spr_Sound = Button("IBtn_Sound", options, t, "OnSound").GetComponent<UISprite>();
        title.Spr_Sound_X = Add<UISprite>("Sprite_X", title.Spr_Sound.transform);
        // The music and sound buttons start hidden, and their X sprites are children, so they are
        // hidden with them.
        title.Spr_Music.gameObject.SetActive(false);
        title.Spr_Sound.gameObject.SetActive(false);
        return root;
    }
}
