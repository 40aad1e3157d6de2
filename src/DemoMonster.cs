/*
 * Drives one bouncing monster sprite that starts with a random velocity, drifts downward, reflects
 * off walls and other monsters, grows while in contact, and may merge with a touched monster into
 * a new ID. Update reads the velocity and mLive each frame, and OnCollisionStay rewrites them on
 * contact. The owning DemoTest in mManager supplies live counts and tip labels, so it must be
 * assigned before collisions happen.
 */
using UnityEngine;

public class DemoMonster : MonoBehaviour {

    public int mMonsterID;
    public UILabel Label_ID;
    public DemoTest mManager;
    /// <summary>
    /// 0 while idle and 1 after a collision; Update returns to idle once the playing animation
    /// ends.
    /// </summary>
    int mState = 0;
    public EasyMotion2D.SpriteAnimation mAnimation;

    public string mMonsterGUID = string.Empty;
    float mHSpeed = 200;
    float mVSpeed = 200;
    float mM = 1f;
    /// <summary>
    /// Seconds until growth is allowed again; it is refilled to 10 after each growth step.
    /// </summary>
    float mLvupCount = 10f;
    /// <summary>
    /// Movement multiplier that shrinks by 0.95 per growth step; OnClick resets it to 1.
    /// </summary>
    float mLive = 1f;
    bool mIsInit = false;
	void Start () 
    {
	    // Integer Range excludes the max, so speeds fall in -200..199.
	    mHSpeed = UnityEngine.Random.Range(-200, 200);
        mVSpeed = UnityEngine.Random.Range(-200, 200);
        mMonsterGUID = System.Guid.NewGuid().ToString();
	}

    void Init()
    {
        if (!mIsInit)
        {
            mIsInit = true;
            mAnimation.Play("Sprite_Idle");
        }
    }
    void Update () 
    {
        if (mLvupCount > 0)
        {
            mLvupCount -= UnityEngine.Time.deltaTime;
        }

        // Each frame has even odds of lowering vertical speed by 1, a downward pull that depends
        // on frame rate.
        if (UnityEngine.Random.value < 0.5f)
        {
            mVSpeed -= 1;
        }

        // Displacement is speed times deltaTime times mLive; after two growths mLive is 0.9025, so
        // a speed of 200 covers about 180 units per second.
        transform.localPosition += new Vector3(mHSpeed * UnityEngine.Time.deltaTime * mLive, mVSpeed * UnityEngine.Time.deltaTime * mLive, 0);

        if (mState == 1 && !mAnimation.isPlaying)
        {
            mAnimation.Play("Sprite_Idle");
            mState = 0;
        }

        Init();
    }

    public void SetMonster(int monsterID)
    {
        mMonsterID = monsterID;
        UpdateUI();

    }

    void UpdateUI()
    {
        Label_ID.text = mMonsterID.ToString();
    }

    void OnClick()
    {
        mLive = 1;
        mHSpeed = UnityEngine.Random.Range(-200, 200);
        mVSpeed = UnityEngine.Random.Range(-200, 200);
    }

    void OnTriggerEnter()
    {
    }
    void OnCollisionStay(Collision collisionInfo)
    {
        if (UnityEngine.Random.value < 0.1f)
        {
            mAnimation.Play("Sprite_Pop");
        }
        mState = 1;

        DemoMonster monster = collisionInfo.gameObject.GetComponent<DemoMonster>();

        // Growth happens at most once per 10 seconds of contact-free countdown. Scale goes up 0.05
        // per step from 1 and stops growing at about 2, roughly 20 steps, past the 1.8 a merge asks.
        if (transform.localScale.x < 2f && mLvupCount <= 0)
        {
            transform.localScale += new Vector3(0.05f, 0.05f, 0);
            mLvupCount = 10;
            // Bigger monsters move slower: after three steps mLive is 0.95^3, about 0.857.
            mLive *= 0.95f;

            mManager.CreateTips(transform.localPosition, "LvUp");
        }

        if (collisionInfo.gameObject.name == "Collider")
        {
            Vector3 size = collisionInfo.gameObject.GetComponent<BoxCollider>().size;


            // Compares the wall box's width-to-height ratio with the offset's x-to-y ratio. A 100
            // by 20 box (ratio 5) with an offset of 60, 10 (ratio 6) counts as a side hit and
            // flips the horizontal speed. A zero y offset makes the right side infinite, which is
            // also a side hit.
            if ((size.x / size.y) < Mathf.Abs(collisionInfo.gameObject.transform.localPosition.x - transform.localPosition.x) / Mathf.Abs(collisionInfo.gameObject.transform.localPosition.y - transform.localPosition.y))
            {
                if (transform.localPosition.x > collisionInfo.gameObject.transform.localPosition.x)
                {
                    mHSpeed = Mathf.Abs(mHSpeed);
                }
                else
                {
                    mHSpeed = -Mathf.Abs(mHSpeed);
                }
            }
            else
            {
                if (transform.localPosition.y > collisionInfo.gameObject.transform.localPosition.y)
                {
                    mVSpeed = Mathf.Abs(mVSpeed) * 1f;
                }
                else
                {
                    mVSpeed = -Mathf.Abs(mVSpeed);
                }
            }
        }

        if (monster)
        {
            // Separates along the axis with the larger offset, giving this monster the mean of
            // both speed magnitudes, signed away from the other; the other monster does the same
            // in its own callback.
            if (Mathf.Abs(transform.localPosition.x - monster.transform.localPosition.x) > Mathf.Abs(transform.localPosition.y - monster.transform.localPosition.y))
            {
                float m = (Mathf.Abs(mHSpeed) + Mathf.Abs(monster.mHSpeed)) * 0.5f;
                if (transform.localPosition.x > monster.transform.localPosition.x)
                {
                    mHSpeed = m;
                }
                else
                {
                    mHSpeed = -m;
                }
            }
            else
            {
                float m = (Mathf.Abs(mVSpeed) + Mathf.Abs(monster.mVSpeed)) * 0.5f;
                if (transform.localPosition.y > monster.transform.localPosition.y)
                {
                    mVSpeed = m;
                }
                else
                {
                    mVSpeed = -m;
                }
            }

            // Only one monster of a pair runs the merge: the one with the smaller ID or, when IDs
            // are equal, the one whose GUID compares lower. The key puts this monster's ID first,
            // so IDs 3 and 5 look up "3_5".
            if (monster.mMonsterID > mMonsterID || (monster.mMonsterID == mMonsterID && string.Compare(monster.mMonsterGUID, mMonsterGUID) == 1))
            {
                string key = mMonsterID.ToString() + "_" + monster.mMonsterID.ToString();
                CMerge mergeData = TableManager.GetMergeData(key);


                if (mergeData != null)
                {
                    if (transform.localScale.x > 1.8f)
                    {
                        if (monster.transform.localScale.x > 1.4f)
                        {
                            bool couldMerge = true;
                            // An "A" condition blocks the merge when both IDs have fewer than two
                            // live monsters.
                            if (mergeData.mMergeConditionsString.Contains("A") && mManager.GetMonsterCount(mMonsterID) < 2 && mManager.GetMonsterCount(monster.mMonsterID) < 2)
                            {
                                couldMerge = false;

                            }

                            if (couldMerge)
                            {
                                CMonster data = TableManager.GetMonsterData(mergeData.mMergeTarget);
                                // mMergeRare is tested again on every frame of contact.
                                if (UnityEngine.Random.value < data.mMergeRare)
                                {
                                                // The absorbed monster leaves the manager's list
                                                // before its object is destroyed, so GetMonsterCount
                                                // stops counting it.
                                                mManager.DeleteMonsterFromList(monster);
                                Destroy(collisionInfo.gameObject);
                                mMonsterID = mergeData.mMergeTarget;
                                
                                    Label_ID.text = mergeData.mMergeTarget.ToString();
                                    Label_ID.GetComponent<UILabel>().color = Color.red;
                                    
                                
                                }

                            }
                        }
                    }
                }
            }
        }

    }

}
