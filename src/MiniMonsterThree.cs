/*
 * Drives one sprite in a mini-game. After InitObject sets its sprite ID, path and level, Start
 * shifts the path by the object's current position, moves it along the path with iTween, and
 * destroys it when the trip ends. CollectIt gives a net a chance to catch it; a catch fades it out
 * and asks the manager for a coin.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class MiniMonsterThree : MonoBehaviour
{
    public MiniGameManagerThree mManager;
    
    public int mSpriteID = 1;
    public int mState = 0;
    public int mLevel = 1;
    public Vector3[] mSetMovePath;
    Vector3 mScale;
    public float mMoveTime = 7f;
    void Start()
    {
        Init();
        UpdateUI();
    }
    

    void Init()
    {
        SetPath();

        iTween.MoveTo(gameObject, 
                        iTween.Hash("path", mSetMovePath,
                                    "movetopath", false,
                                    "time", mMoveTime,
                                    "islocal", true,
                                    "easetype", iTween.EaseType.linear));
        Destroy(gameObject, mMoveTime);
    }
    

    void Update()
    {

    }

    /// <summary>
    /// Must be called before Start, since SetPath reads mSetMovePath on the first frame.
    /// </summary>
    public void InitObject(int spriteID, Vector3[] movePath, int level)
    {
        mLevel = level;
        mSpriteID = spriteID;
        mSetMovePath = movePath;
    }

    void SetPath()
    {
        List<Vector3> newPath = new List<Vector3>();
        foreach (var pos in mSetMovePath)
        {
            newPath.Add(pos + transform.localPosition);
        }
        mSetMovePath = newPath.ToArray();
    }

    /// <summary>
    /// MakePixelPerfect resets the scale to the sprite's size, so the scale in use is saved first
    /// and restored afterwards.
    /// </summary>
    public void UpdateUI()
    {
        mScale = transform.localScale;

        GetComponent<UISprite>().atlas = GlobalModule.mSpriteAtlas;
        GetComponent<UISprite>().spriteName = "Sprite_" + mSpriteID.ToString() + "_1";
        GetComponent<UISprite>().MakePixelPerfect();
        transform.localScale = mScale;
    }

    /// <summary>
    /// Two rolls: the net hits with chance netLevel/10, then the catch succeeds with chance (90 -
    /// mLevel)/200. With netLevel 5 and mLevel 10 the overall chance is 0.5 × 0.4 = 0.2.
    /// </summary>
    public void CollectIt(int netLevel)
    {
        if (Random.value > netLevel / 10f)
        {
            return;
        }
        float collectRate = (90 - mLevel) / 200f;

        if (Random.value < collectRate)
        {

            collider.enabled = false;
            mState = 1;
            GetComponent<UISprite>().spriteName = "Sprite_" + mSpriteID.ToString() + "_2";
            
            TweenAlpha.Begin(gameObject, 2f, 0);
            iTween.Stop(gameObject);
            mManager.CreatePopCoin(mLevel, transform.localPosition);
            Destroy(gameObject, 2);
        }
       
    }

}
