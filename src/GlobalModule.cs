/*
 * Keeps one persistent object that loads scenes behind a loading panel, forwards messages between
 * scene objects and handles the login round trip. A scene load starts in LoadScene, which shows
 * Panel_Loading and stores the AsyncOperation; Update polls that operation and fades the panel out
 * once it is done. PushScene and PopScene keep a stack of scene names taken from mLastScene, so a
 * pushed scene can return to the one before it. Login data arrives in LoginUserInfo and is posted
 * through OOWWW, and the server reply comes back to OOWWWRet, which fills the shared player data
 * and tells the title screen which login button to show.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EasyMotion2D;

public class GlobalModule : MonoBehaviour
{
    private AsyncOperation mAsyncOperation;
    public MonsterCraftNet mNet;
	
	private static volatile GlobalModule mInstance = null;
    public static GlobalModule Instance
    {
        get
        {
            // The first call finds the scene object named GlobalModule and caches its component.
            // Later calls return the cached value without searching again.
            if (mInstance == null)
            {
                GameObject globalModule = GameObject.Find("GlobalModule");
                mInstance = globalModule.GetComponent<GlobalModule>();
            }
            return mInstance;
        }
    }
    private static UIAtlas _mSpriteAtlas;
    public static UIAtlas mSpriteAtlas
    {
        get
        {
            // Built once and then cached. The NGUI atlas prefab's sprite list is replaced by one
            // entry per EasyMotion2D sprite, with each image rectangle truncated to whole pixels.
            // If the EasyMotion2D asset fails to load, the prefab keeps its own sprite list.
            if (_mSpriteAtlas == null)
            {
                SpriteAtlasAsset atlasAsset = Resources.Load("EMSpriteAtlas") as SpriteAtlasAsset;
                GameObject go = Resources.Load("NGUISpriteAtlas") as GameObject;
                _mSpriteAtlas = go.GetComponent<UIAtlas>();
                
                List<UISpriteData> list = new List<UISpriteData>();
                if (atlasAsset != null)
                {
                    foreach (EasyMotion2D.Sprite s in atlasAsset.sprites)
                    {
                        UISpriteData spriteData = new UISpriteData();
                        spriteData.name = s.name;
                        spriteData.x = (int)s.imageRect.x;
                        spriteData.y = (int)s.imageRect.y;
                        spriteData.width = (int)s.imageRect.width;
                        spriteData.height = (int)s.imageRect.height;
                        list.Add(spriteData);
                    }
                    _mSpriteAtlas.spriteList = list;
                }
            }
            return _mSpriteAtlas;
        }
    }

    void Start()
    {        
        // Stops the screen from dimming, asks for up to 240 frames per second, and keeps this
        // object alive across scene loads before it opens the title scene as a full (non-additive)
        // load.
        Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;
        Application.targetFrameRate = 240;

        DontDestroyOnLoad(gameObject);

        PlatformManager.InitShare();

        LoadSceneN("Title");
    }

    public UIPanel Panel_Loading;
    /// <summary>
    /// The public one-argument LoadScene loads additively, on top of the current scene. LoadSceneN
    /// replaces the current scene.
    /// </summary>
    public void LoadScene(string sceneName)
    {
        LoadScene(sceneName, true);
    }
    public void LoadSceneN(string sceneName)
    {
        LoadScene(sceneName, false);
    }

    /// <summary>
    /// Holds the names of the scenes left by PushScene. PopScene does nothing when the stack is
    /// empty.
    /// </summary>
    private Stack<string> mStackScene = new Stack<string>();
    public void PushScene(string sceneName)
    {
        mStackScene.Push(mLastScene);
        LoadSceneN(sceneName);
    }
    public void PopScene()
    {
        if (mStackScene.Count > 0)
        {
            LoadSceneN(mStackScene.Pop());
        }
    }

    private void LoadScene(string sceneName, bool isAdditive)
    {
        // An unloadable name is only logged, so the loading panel never appears for it.
        if (!Application.CanStreamedLevelBeLoaded(sceneName)) { Debug.Log("Can't load level: " + sceneName); return; }
        Resources.UnloadUnusedAssets();        
        Panel_Loading.gameObject.SetActive(true);
        Panel_Loading.alpha = 1;        
        // The target name is recorded before the load finishes, so a PushScene made during a load
        // stores the scene being loaded.
        mLastScene = sceneName;
        if (isAdditive)
        {
            mAsyncOperation = Application.LoadLevelAdditiveAsync(sceneName);
        }
        else
        {
            mAsyncOperation = Application.LoadLevelAsync(sceneName);
        }
    }
    void Update()
    {
        // Runs once per load because the operation is cleared here. The panel fades to alpha 0
        // over one second, and HideLoading deactivates it once that second has passed.
        if (mAsyncOperation != null && mAsyncOperation.isDone)
        {
            TweenAlpha.Begin(Panel_Loading.gameObject, 1.0f, 0);
            Invoke("HideLoading", 1.0f);
            mAsyncOperation = null;
        }
    }
    void HideLoading()
    {
        Panel_Loading.gameObject.SetActive(false);
    }

    public void SendMessageTo(string receiver, string msg, object args)
    {
        // Looks the receiver up by object name each time. A missing object, or one with no
        // matching method, is skipped without an error.
        GameObject go = GameObject.Find(receiver);
        if (go)
        {
            go.SendMessage(msg, args, SendMessageOptions.DontRequireReceiver);
        }
    }
    public MessageBox mMessageBox;
    public void ShowMessageBox(string title, string msg, string okBtn)
    {
        mMessageBox.ShowMessageBox(title, msg, okBtn);
    }
    public void ShowMessageBox(string title, string msg, string okBtn, string cancelBtn)
    {      
        mMessageBox.ShowMessageBox(title, msg, okBtn, cancelBtn);
    }
	//login

	public GUIWelcomePop Panel_Welcome;
	
    public void LoginUserInfo(string resData)
    {
        Debug.Log("Unity:--------- :" + resData);
        // The input must hold the name, then a separator of twenty underscores, then the open id;
        // at least two parts are needed. The name and id are sent as login command "101" with
        // login type "2".
        string[] rets = resData.Split(new string[] { "____________________" }, StringSplitOptions.None);
        string name = rets[0];
        string openid = rets[1];	
        Hashtable player_post_info = new Hashtable();
        player_post_info["player_openid"] = openid;
        player_post_info["player_name"] = name;
        Hashtable para2s = new Hashtable();
        para2s["player_openid"] = openid;
        para2s["player_post_info"] = player_post_info;
        para2s["command"] = "101";
        para2s["login_type"] = "2";
        OOWWW.Instance.PostDataHash(para2s);
    }

    public void OOWWWRet(Hashtable retTable)
    {
        // Only a post_state of 0 is handled. The reply's res_code "1" means a successful login and
        // "2" means the login button should be shown again; any other code is ignored.
        if ((int)retTable["post_state"] == 0)
        {
            Hashtable ret_string = (Hashtable)MiniJSON.jsonDecode((string)retTable["ret_string"]);
            if (ret_string["res_code"].ToString() == "1" && ret_string["command"].ToString() == "101")
            {
                Hashtable playerInfo = (Hashtable)ret_string["player_info"];
                GameDataCenter.Instance.mQQName = (string)playerInfo["player_name"];
                OOWWW.Instance.mPlayerOpenID = (string)ret_string["player_openid"];
                OOWWW.Instance.DownLoadHead(OOWWW.Instance.mPlayerOpenID);

                Panel_Welcome.Show();
                GameObject go = GameObject.Find("UITitle");
                if (go != null)
                {
                    go.SendMessage("HideLoginQQ");
                }
            }
            else if (ret_string["res_code"].ToString() == "2" && ret_string["command"].ToString() == "101")
            {
                Debug.Log("hellollllllll");
                GameObject go = GameObject.Find("UITitle");
                if (go != null)
                {
                    go.SendMessage("ShowLoginQQ");
                }
            }
        }
    }
    public void LoginUserFailed(string retString)
    {
    }

    public GameObject Texture_Mask;
    public void ShowTopMask()
    {
        Texture_Mask.SetActive(true);
    }
    public void HideTopMask()
    {
        Texture_Mask.SetActive(false);
    }

    public bool mCanClick
    {
        get
        {
            // While the tutorial runs, clicks are always allowed, whatever the stored flag says.
            if (GameDataCenter.Instance.IsGameHelp)
            {
                return true;
            }
            return _mCanClick;
        }
        set
        {
            _mCanClick = value;            
        }
    }
    public bool _mCanClick = true;
    public void SetClick()
    {
        // Debounces clicks: after one accepted click, mCanClick stays false for 0.2 seconds until
        // SetCanClick clears the block.
        if (mCanClick)
        {
            mCanClick = false;
            Invoke("SetCanClick", 0.2f);
        }
    }
    public void SetCanClick()
    {
        mCanClick = true;
    }

    public string mLastScene = String.Empty;
}
