/*
 * Boot-level tests drive the game through the GameTest helpers (Run advances time, Find and Click
 * reach objects by path, Restart reloads, Host fakes the scene registry, mouse and platform). They
 * check that the loading panel covers the title while it loads, that scene pushing and popping
 * work, that message boxes report their buttons, and that clicks are throttled. They also cover
 * audio, the Android bridge, screen scaling and language selection. Apart from the first test,
 * each one starts with the title scene already current, as its asserts show.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void StartLoadsTitleUnderTheLoadingPanelThenHidesIt()
    {
        // One step after Boot, the loading panel is active and fully opaque, so the title
        // underneath is not yet visible.
        Program.Boot(Data, null);
        Run(Program.Step);
        Assert.True(GlobalModule.Instance.Panel_Loading.gameObject.activeSelf);
        Assert.Equal(1f, GlobalModule.Instance.Panel_Loading.alpha);
        // At 0.1 s the title and its music are up, but the panel is still shown. By 1.2 s in
        // total, the panel has faded to alpha 0 and been deactivated.
        Run(0.1f);
        Assert.NotNull(Find("UITitle"));
        Assert.Equal("Music_Title", OOAudioPlayer.Instance.BGMPlayer.clip.name);
        Assert.True(OOAudioPlayer.Instance.BGMPlayer.isPlaying);
        Assert.True(GlobalModule.Instance.Panel_Loading.gameObject.activeSelf);
        Run(1.1f);
        Assert.False(GlobalModule.Instance.Panel_Loading.gameObject.activeSelf);
        Assert.Equal(0f, GlobalModule.Instance.Panel_Loading.alpha);
    }

    [Fact]
    public void PopSceneReturnsToTheSceneLeftAndUnknownScenesAreOnlyLogged()
    {
        // Registering a factory lets PushScene load a scene the game does not define; its only
        // content is the OtherRoot object.
        Host.RegisterScene("Other", () => Scenes.Obj("OtherRoot", null));
        GlobalModule.Instance.PushScene("Other");
        Run(0.1f);
        Assert.Null(Find("UITitle"));
        Assert.NotNull(Find("OtherRoot"));
        GlobalModule.Instance.PopScene();
        Run(0.1f);
        Assert.NotNull(Find("UITitle"));
        // mLastScene names the scene that PopScene went back to.
        Assert.Equal("Title", GlobalModule.Instance.mLastScene);

        // An unregistered name only writes a log line. The current scene and mLastScene stay as
        // they were.
        GlobalModule.Instance.LoadSceneN("Nowhere");
        Run(0.1f);
        Assert.Contains("Can't load level: Nowhere", Log.ToString());
        Assert.Equal("Title", GlobalModule.Instance.mLastScene);
        Assert.NotNull(Find("UITitle"));
    }

    [Fact]
    public void MessageBoxShowsOneOrTwoButtonsAndAClickHidesItAndReportsTheButton()
    {
        List<string> clicked = new List<string>();
        System.Action<string> listener = text => clicked.Add(text);
        // mClickedEvent is static, so the listener is removed in finally; otherwise it would keep
        // collecting clicks in later tests.
        MessageBox.mClickedEvent += listener;
        try
        {
            GlobalModule.Instance.ShowMessageBox("Title", "Message", "OK");
            MessageBox box = GlobalModule.Instance.mMessageBox;
            Assert.True(box.gameObject.activeSelf);
            Assert.False(box.Btn_Cancel.activeSelf);
            Assert.Equal("Message", box.Label_Msg.text);
            // With one button, OK sits at x 0. With a cancel button too, OK moves to x -100, as
            // asserted below.
            Assert.Equal(new Vector3(0, -80, -10), box.Btn_OK.transform.localPosition);
            Click("MessageBox/Btn_OK");
            Run(0.1f);
            Assert.False(box.gameObject.activeSelf);

            GlobalModule.Instance.ShowMessageBox("Title", "Sure?", "Yes", "No");
            Assert.True(box.Btn_Cancel.activeSelf);
            Assert.Equal(new Vector3(-100, -80, -10), box.Btn_OK.transform.localPosition);
            Click("MessageBox/Btn_Cancel");
            Run(0.1f);
            Assert.False(box.gameObject.activeSelf);
            // The event receives the label passed to ShowMessageBox for the clicked button, not
            // the button's name.
            Assert.Equal(new[] { "OK", "No" }, clicked);
        }
        finally { MessageBox.mClickedEvent -= listener; }
    }

    [Fact]
    public void ClickThrottleHoldsForAFifthOfASecondOutsideTheTutorialAndTheTopMaskToggles()
    {
        GlobalModule global = GlobalModule.Instance;
        // While the tutorial is on, SetClick leaves clicking enabled; the hold applies only after
        // IsGameHelp is cleared.
        global.SetClick();
        Assert.True(global.mCanClick);
        GameDataCenter.Instance.IsGameHelp = false;
        global.SetCanClick();
        global.SetClick();
        Assert.False(global.mCanClick);
        Run(0.1f);
        // A second SetClick at 0.1 s does not restart the hold. Clicking is enabled again at 0.25
        // s, even though only 0.15 s (under the 0.2 s hold) has passed since this call.
        global.SetClick();
        Assert.False(global.mCanClick);
        Run(0.15f);
        Assert.True(global.mCanClick);

        global.ShowTopMask();
        // ShowTopMask puts a Texture_Mask child under GlobalModule, and after HideTopMask it can
        // no longer be found.
        Assert.NotNull(Find("GlobalModule/Texture_Mask"));
        global.HideTopMask();
        Assert.Null(Find("GlobalModule/Texture_Mask"));
    }

    [Fact]
    public void AudioPlaysFromResourcesDropsSoundsWhenBusyAndKeepsVolumes()
    {
        OOAudioPlayer audio = OOAudioPlayer.Instance;
        // A clip missing from Resources gives null rather than throwing.
        Assert.Null(audio.PlaySound("No_Such_Sound"));
        // Each SE player takes one sound. Once all are busy, the next request is dropped with
        // null, and within 1.1 s a player is free again.
        for (int i = 0; i < audio.SEPlayers.Length; i++) Assert.NotNull(audio.PlaySound("Sound_Touch"));
        Assert.Null(audio.PlaySound("Sound_Touch"));
        Run(1.1f);
        Assert.NotNull(audio.PlaySound("Sound_Touch"));
        audio.StopAllSound();
        Assert.DoesNotContain(audio.SEPlayers, s => s.isPlaying);

        audio.MusicVolume = 0;
        audio.SoundVolume = 0;
        audio.StopMusic();
        Assert.Null(audio.BGMPlayer.clip);
        // The volumes survive a Restart, and the new BGM player starts at the saved music volume
        // of 0.
        Restart();
        Assert.Equal(0f, OOAudioPlayer.Instance.MusicVolume);
        Assert.Equal(0f, OOAudioPlayer.Instance.SoundVolume);
        Assert.Equal(0f, OOAudioPlayer.Instance.BGMPlayer.volume);
    }

    [Fact]
    public void PlatformBridgeCallsTheActivityOnlyOnAndroid()
    {
        // Off Android, none of these calls reaches the activity. On Android, each is recorded as
        // its method name and arguments, in call order, with the UMeng event given by its enum
        // name.
        Host.androidCalls.Clear();
        PlatformManager.ShareToWechat("link", "image.png");
        PlatformManager.Login();
        UMengManager.UMengEvent(EUMengEvent.Born_Egg, "1");
        Assert.Empty(Host.androidCalls);

        Host.platform = RuntimePlatform.Android;
        PlatformManager.ShareToWechat("link", "image.png");
        PlatformManager.ShareToWechatFriend("link", "image.png");
        PlatformManager.ShareToWeibo("link", "image.png");
        PlatformManager.Login();
        UMengManager.UMengEvent(EUMengEvent.Born_Egg, "1");
        Assert.Equal(new[] { "OnShareToWechat(link, image.png)", "OnShareToWechatFriend(link, image.png)",
            "OnShareToWeibo(link, image.png)", "OnLogin()", "UMengEvent(Born_Egg, 1)" }, Host.androidCalls);
    }

    [Fact]
    public void AutoScaleFitsTheRootAndReportsTouchesAndButtonActivateSetsItsTarget()
    {
        UIRoot root = Find("GlobalModule").GetComponent<UIRoot>();
        // At 640x1136 the root height is 1136, so the 640 width fits. At 768x1024 the height caps
        // at 960, and the width is 960 × 768 / 1024 = 720.
        Screen.width = 640; Screen.height = 1136;
        try
        {
            Run(Program.Step);
            Assert.Equal(1136, root.manualHeight);
            Assert.Equal(1136, AutoScale.mAutoHeight);
            Screen.width = 768; Screen.height = 1024;
            Run(Program.Step);
            Assert.Equal(960, root.manualHeight);
            Assert.Equal(720, AutoScale.mAutoWidth);
        }
        finally { Screen.width = 640; Screen.height = 960; Run(Program.Step); }

        Camera camera = Find("GlobalModule").GetComponent<Camera>();
        // On a 640x960 screen the centre is at y 480, so a press at y 380 lands 100 below it.
        // GetTouch gives that point in UITitle's space as (0, -100, 0).
        Host.SetMouse(true, 320, 380);
        Assert.Equal("IBtn_Start", AutoScale.GetTouchObject(camera).name);
        Assert.Equal(new Vector3(0, -100, 0), AutoScale.GetTouch(camera, Find("UITitle").transform));
        Host.SetMouse(false, 0, 0);
        Assert.Null(AutoScale.GetTouchObject(camera));

        GameObject target = Scenes.Obj("Target", null);
        UIButtonActivate activate = Scenes.Add<UIButtonActivate>("Activate", null);
        activate.target = target;
        // With state false, a click deactivates the target rather than activating it.
        activate.state = false;
        Click("Activate");
        Assert.False(target.activeSelf);
    }

    [Fact]
    public void LanguageSelectionFillsItsListFromLocalizationAndPassesAChangeOn()
    {
        Localization localization = Scenes.Add<Localization>("Localization", null);
        localization.languages = new[] { new TextAsset("") { name = "English" }, new TextAsset("") { name = "Chinese" } };
        localization.currentLanguage = "Chinese";
        LanguageSelection selection = Scenes.Add<LanguageSelection>("Language", null);
        UIPopupList list = selection.GetComponent<UIPopupList>();
        // The stale entry shows that the list is replaced, not appended to, when LanguageSelection
        // starts.
        list.items.Add("old");
        Run(Program.Step);
        Assert.Equal(new[] { "English", "Chinese" }, list.items);
        Assert.Equal("Chinese", list.value);
        // Setting the popup's value passes the choice straight on to Localization.currentLanguage,
        // with no extra step needed.
        list.value = "English";
        Assert.Equal("English", localization.currentLanguage);
    }
}
