/*
 * Title screen controller: plays title music, sets the post endpoint, and logs in at once when an
 * open id is already known or the channel is "MM". The login button and app focus or resume send
 * device checks whose replies arrive in OOWWWRet, matched by request index; a successful button
 * check loads GameMain. An options button slides music and sound toggles in and out with short
 * tweens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class GUITitle : MonoBehaviour
{

    
    public Texture2D T_Head;
    public UITexture Texture_Head;

    public UIInput Input_Name;

    /// <summary>
    /// Index returned for the button's device check; OOWWWRet compares it with post_index.
    /// </summary>
    public int mID_CheckDeviceID;

    /// <summary>
    /// Index of checks sent on focus or resume; a match only logs in and never changes scene.
    /// </summary>
    int mID_CheckDevice2;
    /// <summary>
    /// Holds the index PostDataHash returned for the latest login post.
    /// </summary>
    private int mID_Login = -1;

    /// <summary>
    /// mIsMovingOption blocks Show/Hide while a tween runs; mIsOption records whether the toggles
    /// are out.
    /// </summary>
    bool mIsMovingOption;
    bool mIsOption;

    // Use this for initialization
    void Start()
    {

        OOAudioPlayer.Instance.PlayMusic("Music_Title");

        OOWWW.Instance.SetWWWConfig("http://game-server.example/MonsterCraftQQ/post_data.php");
        if (OOWWW.Instance.mPlayerOpenID != string.Empty || PlatformManager.Channel == "MM")
        {
            mID_Login = PostLogin();//玩家已经登陆，取得了player_openid
            Texture_Head.gameObject.SetActive(false);
        }
        Debug.Log(GameDataCenter.Instance.mSavePath);
        Debug.Log(EUMengEvent.Born_Egg.ToString());
        PlatformManager.ShowAD();
    }

    /// <summary>
    /// Posts command "101" with login_type "1" and the current open id, returning the request
    /// index.
    /// </summary>
    public int PostLogin()
    {
        Hashtable hash = new Hashtable();
        hash["player_openid"] = OOWWW.Instance.mPlayerOpenID;
        hash["command"] = "101";
        hash["login_type"] = "1";

        return OOWWW.Instance.PostDataHash(hash);//玩家已经登陆，取得了player_openid
    }


    

    public void ShowLoginQQ()
    {
        Texture_Head.gameObject.SetActive(true);
    }

    public void HideLoginQQ()
    {
        Texture_Head.gameObject.SetActive(false);
    }

    
    /// <summary>
    /// On a download error the existing head texture is left as is.
    /// </summary>
    IEnumerator DownLoadHead(string playerOpenID)
    {        
        string url = "http://q.qlogo.cn/qqapp/YOUR_QQ_APP_ID/" + playerOpenID + "/100";
        WWW www = new WWW(url);
        yield return www;
        if (www.error == null)
        {
            T_Head = www.texture;
            Texture_Head.mainTexture = T_Head;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnEnterGame()
    {
        OOAudioPlayer.Instance.StopMusic();
        GlobalModule.Instance.LoadSceneN("GameMain");
    }

    void OnBtnLogin()
    {
       

        PlatformManager.Login();
        // The check's reply comes back through OOWWWRet, matched by this index.
        mID_CheckDeviceID = OOWWW.Instance.PostCheckDevice();
    }

    void OOWWWRet(Hashtable retTable)
    {
        // A post_state of "1" ends handling before any index is compared.
        if (retTable["post_state"].ToString() == "1")
        {
            return;
        }

        if (this.mID_CheckDeviceID == (int)retTable["post_index"])
        {
            Hashtable retHash = (Hashtable)MiniJSON.jsonDecode((string)retTable["ret_string"]);
            if (retHash["res_code"].ToString() == "1")
            {
                OOWWW.Instance.mPlayerOpenID = (string)retHash["player_openid"];
                // An empty open id opens the device-login page in the browser, passing the device
                // id.
                if (OOWWW.Instance.mPlayerOpenID == string.Empty)
                {
                    Application.OpenURL("http://game-server.example/qq_device_login.php/?device_id=" + OOWWW.Instance.mDeviceID);
                }
                else
                {
                    mID_Login = PostLogin();//玩家已经登陆，取得了player_openid
                    OOAudioPlayer.Instance.StopMusic();
                    GlobalModule.Instance.LoadSceneN("GameMain");
                }
            }
        }
        else if (this.mID_CheckDevice2 == (int)retTable["post_index"])
        {
            Hashtable retHash = (Hashtable)MiniJSON.jsonDecode((string)retTable["ret_string"]);
            if (retHash["res_code"].ToString() == "1")
            {
                OOWWW.Instance.mPlayerOpenID = (string)retHash["player_openid"];
                if (OOWWW.Instance.mPlayerOpenID != string.Empty)
                {
                    mID_Login = PostLogin();//玩家已经登陆，取得了player_openid
                }
            }
        }
    }

    void OnApplicationFocus(bool focusStatus)
    {
        Debug.Log(focusStatus);
        if (focusStatus)
        {
            // Both focus and resume write this field, so a newer check replaces the index and a
            // reply to the older one no longer matches.
            mID_CheckDevice2 = OOWWW.Instance.PostCheckDevice();
        }
    }

    void OnApplicationPause(bool pause)
    {
        Debug.Log("OnApplicationPause:" + pause.ToString());
        if (!pause)
        {
            // Unlike focus, resume only checks when no open id is stored yet.
            if (OOWWW.Instance.mPlayerOpenID == string.Empty)
            {
                mID_CheckDevice2 = OOWWW.Instance.PostCheckDevice();
            }
        }
    }

    public void OnOption()
    {
        UpdateUI();

        if (mIsOption)
        {
            HideOption();
        }
        else
        {
            ShowOption();
        }


    }


    #region 控制选项
    public void ShowOption()
    {
        if (mIsMovingOption)
        {
            return;
        }

        StartCoroutine(StartShowOption());


    }

    IEnumerator StartShowOption()
    {
        mIsMovingOption = true;
                

        // Both sprites start at the centre and tween out over 0.15 s; the wait below matches that
        // time before flags are updated.
        Spr_Music.transform.localPosition  = new Vector3(0,0,1);
        Spr_Music.gameObject.SetActive(true);
        TweenPosition.Begin(Spr_Music.gameObject, 0.15f, new Vector3(-60, 120, 1));

        Spr_Sound.transform.localPosition = new Vector3(0, 0, 1);
        Spr_Sound.gameObject.SetActive(true);
        TweenPosition.Begin(Spr_Sound.gameObject, 0.15f, new Vector3(-144, 0, 0));

        UpdateUI();

        yield return new WaitForSeconds(0.15f);
        mIsMovingOption = false;
        mIsOption = true;
    }

    public void HideOption()
    {
        if (mIsMovingOption)
        {
            return;
        }

        StartCoroutine(StartHideOption());
    }

    IEnumerator StartHideOption()
    {
        mIsMovingOption = true;

        TweenPosition.Begin(Spr_Music.gameObject, 0.15f, new Vector3(0, 0, 1));
        TweenPosition.Begin(Spr_Sound.gameObject, 0.15f, new Vector3(0, 0, 1));

        UpdateUI();

        yield return new WaitForSeconds(0.15f);
        // Sprites are hidden only after the return tween has had its 0.15 s.
        Spr_Music.gameObject.SetActive(false);
        Spr_Sound.gameObject.SetActive(false);
        mIsMovingOption = false;
        mIsOption = false;
    }

    #endregion

    /// <summary>
    /// A volume above 0 shows the "on" sprite with its X overlay at alpha 0; zero shows "off" and
    /// the X. The refresh needs a UIPanel two parents above Spr_Music.
    /// </summary>
    public void UpdateUI()
    {        
        if (OOAudioPlayer.Instance.MusicVolume > 0)
        {
            Spr_Music.spriteName = "The main interface_Music_on";
            Spr_Music_X.alpha = 0;
        }
        else
        {
            Spr_Music.spriteName = "The main interface_Music_off";         
            Spr_Music_X.alpha = 1;
        }

        if (OOAudioPlayer.Instance.SoundVolume > 0)
        {
            Spr_Sound.spriteName = "The main interface_Sound_on";        
            Spr_Sound_X.alpha = 0;
        }
        else
        {
            
            Spr_Sound.spriteName = "The main interface_Sound_off";
            Spr_Sound_X.alpha = 1;
        }

        Spr_Music.transform.parent.parent.GetComponent<UIPanel>().Refresh();

        

    }

    void OnMusic()
    {
        // Any nonzero volume becomes 0, and 0 becomes 1; OnSound toggles the same way.
        if (OOAudioPlayer.Instance.MusicVolume > 0)
        {
            OOAudioPlayer.Instance.MusicVolume = 0;
        }
        else
        {
            OOAudioPlayer.Instance.MusicVolume = 1;
        }
        UpdateUI();
    }

    void OnSound()
    {

        if (OOAudioPlayer.Instance.SoundVolume > 0)
        {
            OOAudioPlayer.Instance.SoundVolume = 0;
        }
        else
        {
            OOAudioPlayer.Instance.SoundVolume = 1;
        }
        UpdateUI();
    }

    public UISprite Spr_Music;
    public UISprite Spr_Music_X;
    public UISprite Spr_Sound;
    public UISprite Spr_Sound_X;
}
