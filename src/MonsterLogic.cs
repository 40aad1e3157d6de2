/*
 * Controls one monster in the main scene through a numeric state: 0 idle, 1 surprise animation, 5
 * collected and flying off, 6 dead. Each frame it moves while in state 0, 1 or 6, levels up from
 * nutrition and lays eggs once grown. A timer started in Start kills it at random after the water
 * runs out. A touch collects it in game mode 2 or startles it otherwise; collecting pays coins and
 * experience and may send money to the friend named in its property text.
 */
using UnityEngine;

using SimpleJSON;
using EasyMotion2D;
public class MonsterLogic : MoveObject
{

    public OMonster mMonster;
    public CMonster mMonsterData;
    public GameMainManager mMainLogic;
    public SpriteAnimation mAnimation;
    public int mState = 0;
    /// <summary>
    /// Cooldown flag for collision surprises, held false for 3 s by Amazing.
    /// </summary>
    private bool IsCanAmazing = true;

    public EasyMotion2D.Sprite mSprite_Normal;
    public EasyMotion2D.Sprite mSprite_Amazing;
    bool mIsInit = false;

    bool hasPopCoin = false;

    // Use this for initialization
    void Start()
    {
        mIsMotion = true;
        RandomSpeed();
        mGravity = 50;
        mMonsterData = TableManager.GetMonsterData(mMonster.mMonsterID);
        SetScale();
        // Checks every 3 s, starting 3 s after Start.
        InvokeRepeating("CheckDie", 3f, 3f);
    }

    /// <summary>
    /// Once GetLessWaterTime is at or below zero, each check has a 30% chance to kill the monster.
    /// </summary>
    void CheckDie()
    {
        if(Random.value < 0.3f && GameDataCenter.Instance.GetLessWaterTime()<=0)
        {
            ChangeToDie();
        }
    }

    void ChangeToDie()
    {
        mState = 6;
        // The dead state is also stored on mMonster, so it is saved and Init shows the dead sprite
        // after a reload.
        mMonster.mMonsterState = 6;
        PlayDie();
    }

    void RandomSpeed()
    {
        mHSpeed = Random.Range(-200, 200);
        mVSpeed = Random.Range(-200, 200);
    }

    /// <summary>
    /// Runs once, on the first Update: loads "Sprites/Sprite_&lt;id&gt;", registers its surprise
    /// clip and restores the saved state.
    /// </summary>
    void Init()
    {
        if (!mIsInit)
        {
            mIsInit = true;
            MonsterSpriteGroup monSpriteGroup = Resources.Load("Sprites/Sprite_" + mMonster.mMonsterID.ToString(), typeof(MonsterSpriteGroup)) as MonsterSpriteGroup;
            mSprite_Normal = monSpriteGroup.mNormal;
            mSprite_Amazing = monSpriteGroup.mAmazing;
            mAnimation.AddClip(monSpriteGroup.mAmazingClip, "Sprite_Amazing");
            mState = mMonster.mMonsterState;
            if (mState == 6)
            {
                PlayDie();
            }
            else
            {
                PlayIdle();
            }
            
        }
    }

    void PlayDie()
    {
        mAnimation.Play("Sprite_Idle");
        // Death keeps the idle animation and swaps only the body sprite.
        ChangeBody(GameMainManager.Instance.Sprite_Die);
    }

    void PlayIdle()
    {
        // Dead monsters ignore idle and surprise requests, so the dead sprite stays.
        if (mState == 6)
            return;
            mAnimation.Play("Sprite_Idle");
        ChangeBody(mSprite_Normal);
    }
    void PlayAmazing()
    {
        if (mState == 6)
            return;
        mAnimation.Play("Sprite_Amazing");

        ChangeBody(mSprite_Amazing);
    }

    /// <summary>
    /// Replaces the sprite on the transform named "body"; does nothing if the renderer has no such
    /// transform.
    /// </summary>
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

        // A collected monster (state 5) no longer moves or grows.
        if (mState == 0 || mState == 1||mState==6 )
        {
            MotionUpdate();
            // A surprise ends when its animation stops, returning to idle.
            if (mState == 1 && !mAnimation.isPlaying)
            {
                PlayIdle();
                mState = 0;
            }

            // Each mGrowTime of nutrition adds one level, up to 10, and resets nutrition; reaching
            // 10 lays the first egg at once.
            if (mMonster.mNutrition >= mMonsterData.mGrowTime && mMonster.mLevel < 10)
            {
                mMonster.mNutrition = 0;
                mMonster.mLevel++;
                SetScale();
                mMainLogic.CreatePopArtText(transform.localPosition + new Vector3(Random.Range(-10, 10), Random.Range(-10, 10), 0), "Text_Upgrate");
                OOAudioPlayer.Instance.PlaySound("Sound_Laugh");

                if (mMonster.mLevel >= 10)
                {
                    mMonster.mNutrition = 0;
                    LayEgg();
                }
            }
            // Grown monsters lay another egg every mLayTime of nutrition.
            if (mMonster.mLevel >= 10 && mMonster.mNutrition >= mMonsterData.mLayTime)
            {
                mMonster.mNutrition = 0;
                LayEgg();
            }
        }


        

        // hasPopCoin makes the coin appear only once after collection.
        if (mState == 5 && !hasPopCoin)
        {
            if (transform.localPosition.y > -1000)
            {
                hasPopCoin = true;
                GameMainManager.Instance.CreatePopCoin(mMonsterData.mPrice * mMonster.mLevel, transform.localPosition);
            }
        }
    }
    /// <summary>
    /// Text after "ID:" in the last '_' part of mPropertyString that contains "ID:"; "A_ID:42"
    /// gives "42". Empty when no part contains it.
    /// </summary>
    string FriendID
    {
        get
        {
            string result = string.Empty; 
            string[] propertys = mMonster.mPropertyString.Split('_');
            foreach (string dataString in propertys)
            {
                if (dataString.Contains("ID:"))
                {
                    result = dataString.Substring(3);
                }
            }
            return result;
        }
    }

    /// <summary>
    /// A dead monster is only cleared away. A living one is worth mPrice × mLevel coins and twice
    /// that in experience (price 5 at level 4: 20 coins, 40 experience). It is removed after 1 s
    /// while it flies within the pop panel up to y 600.
    /// </summary>
    void CollectMonster()
    {
        if (mState == 6)
        {
            mMainLogic.SetCollectHand(transform.localPosition);
            collider.enabled = false;
            mMainLogic.DeleteMonster(this, 1f / 100f);
            return;
        }
        int monster_price = mMonsterData.mPrice * mMonster.mLevel;
        GameDataCenter.Instance.AddExperience(monster_price * 2);
        mMainLogic.CreatePop(transform.localPosition, monster_price.ToString(), Color.yellow);
        mMainLogic.DeleteMonster(this,1f);
        GameDataCenter.Instance.AddMonsterCollectCount(mMonster.mMonsterID);
        mMainLogic.SetCollectHand(transform.localPosition);
        mState = 5;
        // Stopping the death timer keeps a collected monster from switching to the dead state
        // while it flies off.
        CancelInvoke("CheckDie");
        collider.enabled = false;


        transform.parent = mMainLogic.Panel_Pop;

        transform.localPosition += new Vector3(0, 0, -1000);
        TweenPosition.Begin(gameObject, 0.5f, new Vector3(transform.localPosition.x, 600, -1000));
        OOAudioPlayer.Instance.PlaySound("Sound_Collect");
        
        // When a friend ID is present, the coin value is also sent to that friend.
        if (FriendID != string.Empty)
        {
            OOWWW.Instance.RequestSendMoney(monster_price, FriendID);
        }
        
    }

    /// <summary>
    /// In game mode 2 a touch collects; otherwise a fresh mouse press startles the monster with a
    /// new random speed.
    /// </summary>
    void OnTouching()
    {
        if (mMainLogic.mGameMode == 2)
        {
            CollectMonster();
        }
        else if (Input.GetMouseButtonDown(0))
        {

            RandomSpeed();
            ChangeToAmazing();
            OOAudioPlayer.Instance.PlaySound("Sound_Touch");
        }

    }

    public void SetScale()
    {
        // Scale grows by 0.1 per level from 0.5: level 1 is 0.6 and level 10 is 1.5.
        float scale = mMonster.mLevel * 0.1f + 0.5f;
        transform.localScale = new Vector3(scale, scale, scale);
    }

    /// <summary>
    /// Blocks collision surprises for 3 s; SetAmazing lifts the block.
    /// </summary>
    public void Amazing()
    {
        IsCanAmazing = false;
        Invoke("SetAmazing", 3);
    }
    void SetAmazing()
    {
        IsCanAmazing = true;
    }

    void ChangeToAmazing()
    {
        Amazing();
        PlayAmazing();
        // State 1 is never set on a dead monster, so death is not overridden.
        if (mState != 6)
        {
            mState = 1;
            
        }
       
    }

    /// <summary>
    /// A collision with anything not named "Collider" has a 50% chance to startle the monster when
    /// the cooldown allows. The animation is mirrored on x to face the sign of mHSpeed.
    /// </summary>
    public override void ChildOnCollisionStay(Collision collisionInfo)
    {
        if (collisionInfo.gameObject.name != "Collider")
        {
            if (Random.value < 0.5f && IsCanAmazing)
            {
                ChangeToAmazing();

            }
        }
        if (mHSpeed > 0)
        {
            mAnimation.transform.localScale = Vector3.one;
        }
        else
        {
            mAnimation.transform.localScale = new Vector3(-1, 1, 1);
        }
        
      

    }
    
    /// <summary>
    /// Skipped when the scene is at capacity or the monster is dead. The egg records this monster
    /// as its mother and is one generation later; it is added to GameDataCenter and to the scene
    /// list, then the game is saved.
    /// </summary>
    public void LayEgg()
    {
        if (!mMainLogic.CanAddNew() || mState == 6)
            return;

        mMainLogic.CreatePopArtText(transform.localPosition, "Text_LayEgg");

        OEgg newEgg = CMonsterManager.Instance.GetRandomEgg(mMonsterData);
        newEgg.mMotherID = mMonster.mMonsterID;
        newEgg.mGeneration = mMonster.mGeneration + 1;
        newEgg.SetBornTime();
        GameDataCenter.Instance.AddEgg(newEgg);
        mMainLogic.mEggList.Add(mMainLogic.CreateEgg(newEgg, transform.localPosition.x, transform.localPosition.y));
        mMainLogic.SaveData();
        OOAudioPlayer.Instance.PlaySound("Sound_LayEgg");

        PlatformManager.UMengEvent("Born_Egg", newEgg.mEggID.ToString());

    }

    public void AddFood(int addFood)
    {
        mMonster.AddNutrition(addFood);
    }

   
    
}
