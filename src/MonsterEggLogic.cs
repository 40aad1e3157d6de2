/*
 * Controls one egg in the main scene. It starts with a random upward velocity, moves under
 * MoveObject's physics, and hatches once its nutrition exceeds the egg's break time while
 * incubation is allowed. Hatching removes the egg, picks a special or normal monster, registers it
 * in GameDataCenter and the scene, and saves the game.
 */
using UnityEngine;
using SimpleJSON;
using EasyMotion2D;
public class MonsterEggLogic : MoveObject
{
    public GameMainManager mMainLogic;
    public OEgg mEgg;
    public CEgg mEggData;
    public SpriteAnimation mAnimation;
    bool mIsInit = false;
    // Use this for initialization
    void Start()
    {
        mIsMotion = true;
        // Integer Random.Range excludes the upper bound, so horizontal speed is -200..199 and
        // vertical speed 300..399; the egg always starts moving upward.
        mHSpeed = Random.Range(-200, 200);
        mVSpeed = Random.Range(300, 400);
        mGravity = 50;
        mEggData = TableManager.GetEggData(mEgg.mEggID);
    }

    /// <summary>
    /// Loads the sprite group "Eggs/Egg_&lt;id&gt;" once and puts its sprite on the "body"
    /// transform.
    /// </summary>
    void Init()
    {
        if (!mIsInit)
        {
            EggSpriteGroup monSpriteGroup = Resources.Load("Eggs/Egg_" + mEgg.mEggID.ToString(), typeof(EggSpriteGroup)) as EggSpriteGroup;
            ChangeBody(monSpriteGroup.mEggSprite);
            mIsInit = true;
        }
    }

    void ChangeBody(EasyMotion2D.Sprite spr)
    {

        SpriteTransform bodyTransform = mAnimation.GetComponent<EasyMotion2D.SpriteRenderer>().GetSpriteTransform("body");

        if (bodyTransform != null)
        {
            bodyTransform.overrideSprite = spr;
        }
    }

    // Update is called once per frame
    void Update()
    {
        Init();
        MotionUpdate();
        if (mEgg.mNutrition > mEggData.mBreakTime && GameDataCenter.Instance.mCanEggIncubation)
        {
            // DeleteEgg runs first; ChangeToMonster still reads this object's position to place
            // the new monster.
            mMainLogic.DeleteEgg(this);
            ChangeToMonster();
        }
    }

    /// <summary>
    /// A special monster is chosen when the roll falls below mSpecialRare and fewer than three
    /// special monsters exist. Otherwise a normal one is drawn for the mother ID at egg level plus
    /// player level / 5 (egg level 2, player level 17: 2 + 3 = 5).
    /// </summary>
    void ChangeToMonster()
    {
        OMonster monster = null;
        float specialRate = Random.value;
        if (specialRate < mEggData.mSpecialRare && GameDataCenter.Instance.GetSpecialMonsterCount() < 3)
        {
            Debug.Log("special:"+specialRate.ToString());
            monster = CMonsterManager.Instance.GetRandomSpecialMonster();
        }
        else
        {
            Debug.Log("normal:" + specialRate.ToString());
            monster = CMonsterManager.Instance.GetRandomNormalMonster(mEgg.mMotherID, mEggData.mEggLevel + GameDataCenter.Instance.mLevel / 5);
        }
        GameDataCenter.Instance.SetMonsterCollectOpen(monster.mMonsterID);
        
        // The child takes the egg's generation and appends the egg's property text to its own.
        monster.mGeneration = mEgg.mGeneration;
        monster.mPropertyString = monster.mPropertyString + mEgg.mPropertyString;
        GameDataCenter.Instance.AddMonster(monster);
        mMainLogic.mMonsterList.Add(mMainLogic.CreateMonster(monster, transform.localPosition.x, transform.localPosition.y));
        OOAudioPlayer.Instance.PlaySound("Sound_Touch");
        mMainLogic.PopEffectSmoke(transform.localPosition);
        mMainLogic.SaveData();
        PlatformManager.UMengEvent("Born_Sprite", monster.GetMonsterData().mMonsterID.ToString() + "__" + monster.GetMonsterData().mName);
    }

    void OnTouching()
    {
        
    }
}
