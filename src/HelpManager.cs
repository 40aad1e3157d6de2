/*
 * Runs the in-game tutorial as a numbered state machine whose current step is stored in
 * GameDataCenter.mHelpStep. Each Step_N method sets the step number and places a speech bubble
 * with SetTalk. It also cuts a see-through hole in a dark overlay with SetMask and sizes the
 * Collider_Next box with SetCollider over the element the player should tap. OnNextStep moves from
 * step to step, often first sending OnClick to the highlighted button so the real control reacts.
 * Update runs per-frame checks for steps 1, 4, 15 and 17. Step 0 starts the first tutorial, any
 * other saved step starts at step 31, and finishing step 34 clears IsGameHelp and destroys this
 * object.
 */
using System;
using UnityEngine;

public class HelpManager : MonoBehaviour
{
    public GameObject Collider_Back;
    public GameObject Collider_Next;

    public float mTick = 0;
    #region 属性
    /// <summary>
    /// The step number lives in GameDataCenter rather than in this component, so a new HelpManager
    /// picks up the saved value in Start.
    /// </summary>
    private int mHelpStep
    {
        get
        {
            return GameDataCenter.Instance.mHelpStep;
        }
        set
        {
            GameDataCenter.Instance.mHelpStep = value;
        }
    }
    #endregion

    void Start()
    {
        if (GameDataCenter.Instance.IsGameHelp == true)
        {
            // The mask texture is half the size of the 770 by 1140 widget it is drawn on, so each
            // texel covers 2 by 2 widget units. SetMask halves its rectangles for that reason. The
            // overlay starts fully transparent and fully black.
            mTexture_Mask = new Texture2D(385, 570);
            Texture_Mask.mainTexture = mTexture_Mask;
            Texture_Mask.color = Color.black;
            Texture_Mask.alpha = 0;
            Texture_Mask.width = 770;
            Texture_Mask.height = 1140;
            for (int y = 0; y < mTexture_Mask.width; y++)
            {
                for (int x = 0; x < mTexture_Mask.height; x++)
                {
                    mTexture_Mask.SetPixel(y, x, mBlack);
                }
            }
            if (mHelpStep == 0)
            {
                Debug.Log("help...............");
                Step_1();
            }
            else
            {
                Step_31();
            }
        }
        else
        {
            // Outside the tutorial the helper removes itself after 0.2 seconds.
            Destroy(gameObject, 0.2f);
        }
    }
    void OnDestroy()
    {
        // The mask texture is made at run time, so it goes with the tutorial.
        Destroy(mTexture_Mask);
    }
    public Texture2D mTexture_Mask;
    public UITexture Texture_Mask;

    #region 对话框
    public GameObject Sprite_Talk;
    public UILabel Label_Talk;
    public UISprite Back_Talk;

    /// <summary>
    /// talkPosition is a world position. A type of 0 picks a layout from the quadrant of that
    /// position: x and y both at least 0 gives 4, x at least 0 with y at most 0 gives 1, x and y
    /// both at most 0 gives 2, and otherwise 3. Because of this test order, the origin gives 4.
    /// Each layout puts the label 140 by 110 units toward one corner and mirrors the bubble
    /// background with negative scales to match.
    /// </summary>
    private void SetTalk(Vector3 talkPosition, string text, int type)
    {
        Sprite_Talk.transform.position = talkPosition;
        Label_Talk.text = text;
        if (type == 0)
        {
            if (talkPosition.x >= 0 && talkPosition.y >= 0)
            {
                type = 4;
            }
            else if (talkPosition.x >= 0 && talkPosition.y <= 0)
            {
                type = 1;
            }
            else if (talkPosition.x <= 0 && talkPosition.y <= 0)
            {
                type = 2;
            }
            else
            {
                type = 3;
            }
        }

        if (type == 1)
        {
            Label_Talk.transform.localPosition = new Vector3(-140, 110, 0);
            Back_Talk.transform.localScale = new Vector3(1, -1, 1);
        }
        else if (type == 2)
        {
            Label_Talk.transform.localPosition = new Vector3(140, 110, 0);
            Back_Talk.transform.localScale = new Vector3(-1, -1, 1);
        }
        else if (type == 3)
        {
            Label_Talk.transform.localPosition = new Vector3(140, -110, 0);
            Back_Talk.transform.localScale = new Vector3(-1, 1, 1);
        }
        else if (type == 4)
        {
            Label_Talk.transform.localPosition = new Vector3(-140, -110, 0);
            Back_Talk.transform.localScale = Vector3.one;
        }
    }
    private void HideTalk()
    {
        // The bubble is parked far off screen instead of being deactivated.
        Sprite_Talk.transform.localPosition = new Vector3(9999, 9999, 0);
    }
    #endregion
    #region 步骤
    private void Step_1()
    {
        mHelpStep = 1;
        GameMainManager.Instance.AddNormalRandom();
        // An empty rectangle gives no hole, so the whole screen is dimmed at 0.65 alpha.
        SetMask(new Rect(0, 0, 0, 0));

        GameDataCenter.Instance.mMoney = 500;
        GameDataCenter.Instance.mLastRefresh = DateTime.Now;
    }
    public GameObject mFirstEgg;
    private void Step_1_Update()
    {
        // Runs each frame during step 1. It keeps the first egg's logic disabled and the bubble
        // pinned to the egg while it moves.
        mFirstEgg = GameMainManager.Instance.mEggList[0].gameObject;
        if (mFirstEgg)
        {
            mFirstEgg.GetComponent<MonsterEggLogic>().enabled = false;
            SetTalk(mFirstEgg.transform.position, OStringTable.GetString("Help_1"), 2);

        }
    }
    private void Step_2()
    {
        mHelpStep = 2;
        mFirstEgg = GameMainManager.Instance.mEggList[0].gameObject;
        if (mFirstEgg)
        {
            mFirstEgg.GetComponent<MonsterEggLogic>().enabled = true;
        }
        GameObject go = GameObject.Find("IBtn_Water"); //原点在中间
        // Converts the button's world position into this object's local units, the same units
        // SetMask and SetCollider use.
        Vector3 pos = transform.InverseTransformPoint(go.transform.position);
        SetTalk(go.transform.position + new Vector3(-0.15f, 0.2f, 0), OStringTable.GetString("Help_2"), 0);
        // The Rect x and y are the centre of the area, not its corner. Both SetMask and
        // SetCollider treat them as a centre.
        SetMask(new Rect(pos.x, pos.y + 20, 120, 150));
        SetCollider(new Rect(pos.x, pos.y + 20, 120, 150));
    }
    private void Step_3()
    {
        mHelpStep = 3;
        GameObject go = GameObject.Find("IBtn_PeiYangYe_1"); //原点在中间
        Vector3 pos = transform.InverseTransformPoint(go.transform.position);
        SetTalk(go.transform.position + new Vector3(0.1f, 0.1f, 0), OStringTable.GetString("Help_3"), 0);
        SetMask(new Rect(pos.x, pos.y, 70, 80));
        SetCollider(new Rect(pos.x, pos.y, 70, 80));
    }
    private void Step_4()
    {
        mHelpStep = 4;
        HideMask();
        HideTalk();
        // A full-screen collider with no hole blocks all taps while the timed part of step 4 runs.
        SetCollider(new Rect(0, 0, 770, 1140));
        mTick = 0;
    }
    private void Step_4_Update()
    {
        // Uses the timer in two phases. When it reaches 2 seconds, the first egg gets 100 extra
        // nutrition. When it reaches 4 seconds, step 5 begins. With a zero time scale, deltaTime
        // would be 0 and the timer would stop.
        if (mTick < 2.0f)
        {
            mTick += Time.deltaTime;
            if (mTick >= 2f)
            {
                if (mFirstEgg)
                {

                    mFirstEgg.GetComponent<MonsterEggLogic>().mEgg.mNutrition += 100;
                }
            }
        }
        else if (mTick < 4.0f)
        {
            mTick += Time.deltaTime;
            if (mTick >= 4f)
            {
                Step_5();
            }
        }
    }
    private void Step_5()
    {
        mHelpStep = 5;
        SetCollider(new Rect(0, 0, 770, 1140));
        // Moves the hole to a zero-size rectangle, so nothing is cut out.
        SetMask(new Rect(770, 1140, 0, 0));
        // From here on mFirstEgg holds the first monster, not the egg. Steps 6 to 8 use that
        // monster.
        mFirstEgg = GameMainManager.Instance.mMonsterList[0].gameObject;
        mFirstEgg.GetComponent<MonsterLogic>().enabled = false;

        SetTalk(mFirstEgg.transform.position, OStringTable.GetString("Help_4"), 0);
        // Freezes game time while the talk of steps 5 to 7 is shown. Step_8 sets it back to 1.
        Time.timeScale = 0;
    }
    private void Step_8()
    {
        mHelpStep = 8;
        Time.timeScale = 1;
        GameObject go = GameObject.Find("IBtn_Shop"); //原点在中间
        Vector3 pos = transform.InverseTransformPoint(go.transform.position);
        SetTalk(go.transform.position + new Vector3(-0.15f, -0.1f), OStringTable.GetString("Help_7"), 4);
        SetMask(new Rect(pos.x, pos.y, 150, 100));
        SetCollider(new Rect(pos.x, pos.y, 150, 100));

        mFirstEgg.GetComponent<MonsterLogic>().enabled = true;
    }
    private void Step_9()
    {
        mHelpStep = 9;
        GameMainManager.Instance.OpenPanelShop();
        GameObject go = GameObject.Find("Btn_Food_1"); //原点在中间
        Vector3 pos = transform.InverseTransformPoint(go.transform.position);
        SetTalk(go.transform.position + new Vector3(0.2f, -0.15f, 0), OStringTable.GetString("Help_8"), 3);
        SetMask(new Rect(pos.x, pos.y, 230, 130));
        SetCollider(new Rect(pos.x, pos.y, 230, 130));
    }
    private void Step_10()
    {
        mHelpStep = 10;
        GameObject go = GameObject.Find("Panel_Food_Info/IBtn_Buy"); //原点在中间
        Vector3 pos = transform.InverseTransformPoint(go.transform.position);
        SetTalk(go.transform.position + new Vector3(-0.1f, 0.1f, 0), OStringTable.GetString("Help_9"), 0);
        SetMask(new Rect(pos.x, pos.y, 150, 80));
        SetCollider(new Rect(pos.x, pos.y, 150, 80));
    }
    private void Step_11()
    {
        mHelpStep = 11;
        //购买
        GameObject.Find("Panel_Food_Info/IBtn_Buy").SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        GameObject go = GameObject.Find("Panel_Food_Info/IBtn_Close"); //原点在中间
        Vector3 pos = transform.InverseTransformPoint(go.transform.position);
        SetTalk(go.transform.position + new Vector3(-0.1f, -0.1f, 0), OStringTable.GetString("Help_10"), 0);
        SetMask(new Rect(pos.x, pos.y, 100, 100));
        SetCollider(new Rect(pos.x, pos.y, 100, 100));
    }
    private void Step_12()
    {
        mHelpStep = 12;
        GameObject.Find("Panel_Food_Info/IBtn_Close").SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        GameObject go = GameObject.Find("Panel_Shop/Panel_Background/IBtn_Close"); //原点在中间
        Vector3 pos = transform.InverseTransformPoint(go.transform.position);
        SetTalk(go.transform.position + new Vector3(-0.1f, -0.1f, 0), OStringTable.GetString("Help_10"), 0);
        SetMask(new Rect(pos.x, pos.y, 100, 100));
        SetCollider(new Rect(pos.x, pos.y, 100, 100));
    }
    private void Step_13()
    {
        mHelpStep = 13;
        GameObject.Find("Panel_Shop/Panel_Background/IBtn_Close").SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        GameObject go = GameObject.Find("IBtn_Food"); //原点在中间
        Vector3 pos = transform.InverseTransformPoint(go.transform.position);
        SetTalk(go.transform.position + new Vector3(0.1f, 0.1f, 0), OStringTable.GetString("Help_11"), 0);
        SetMask(new Rect(pos.x, pos.y, 120, 150));
        SetCollider(new Rect(pos.x, pos.y, 120, 150));
    }

    private void Step_14()
    {
        mHelpStep = 14;
        GameObject.Find("IBtn_Food").SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        GameObject go = GameObject.Find("IBtn_Food_1"); //原点在中间
        Vector3 pos = transform.InverseTransformPoint(go.transform.position);
        SetTalk(go.transform.position + new Vector3(0.1f, 0.1f, 0), OStringTable.GetString("Help_12"), 0);
        SetMask(new Rect(pos.x, pos.y, 80, 80));
        SetCollider(new Rect(pos.x, pos.y, 80, 80));
    }
    private void Step_15()
    {
        mHelpStep = 15;
        HideMask();
        HideTalk();
    }
    private void Step_15_Update()
    {
        // Each frame the monster force is raised by 1 until GameDataCenter reports it full, and
        // then step 16 begins.
        if (GameDataCenter.Instance.IsFull())
        {
            Step_16();
        }
        else
        {
            GameDataCenter.Instance.UpdateMonsterForce(1);
        }
    }
    private void Step_16()
    {
        mHelpStep = 16;
        GameObject go = GameObject.Find("IBtn_Hand"); //原点在中间
        Vector3 pos = transform.InverseTransformPoint(go.transform.position);
        SetTalk(go.transform.position + new Vector3(-0.1f, 0.1f, 0), OStringTable.GetString("Help_13"), 1);
        SetMask(new Rect(pos.x, pos.y, 100, 100));
        SetCollider(new Rect(pos.x, pos.y, 100, 100));
    }
    private void Step_17()
    {
        mHelpStep = 17;
        SetMask(new Rect(0, 50, 400, 500));
        SetTalk(new Vector3(-0.15f, -0.48f, 0), OStringTable.GetString("Help_14"), 3);
        Collider_Back.SetActive(false);
        // Turns off the back collider and the main manager's per-second update while the player
        // deals with the scene monsters.
        GameMainManager.Instance.mCanUpdateSecond = false;

    }
    private void Step_17_Update()
    {
        // Moves on once no monsters remain in the scene list.
        if (GameDataCenter.Instance.mSceneMonsterList.Count <= 0)
        {
            Step_17_1();
        }
    }
    private void Step_17_1()
    {
        // Uses 171 as the number between steps 17 and 18. OnNextStep matches that value.
        mHelpStep = 171;
        GameObject go = GameObject.Find("Sprite (Game_blood_3)"); //原点在中间
        Vector3 pos = transform.InverseTransformPoint(go.transform.position);
        SetTalk(go.transform.position + new Vector3(0.1f, 0f), OStringTable.GetString("Help_171"), 0);
        SetMask(new Rect(pos.x, pos.y, 100, 100));
        // This step, Step_31, Step_32 and Step_34 use the same 770 by 1140 full-screen collider as
        // steps 4 and 5.
        SetCollider(new Rect(0, 0, 770, 1140));
    }
    private void Step_18()
    {
        mHelpStep = 18;
        GameObject go = GameObject.Find("IBtn_Hand"); //原点在中间
        Vector3 pos = transform.InverseTransformPoint(go.transform.position);
        SetTalk(go.transform.position + new Vector3(-0.1f, 0.1f, 0), OStringTable.GetString("Help_15"), 1);
        SetMask(new Rect(pos.x, pos.y, 100, 100));
        SetCollider(new Rect(pos.x, pos.y, 100, 100));
    }
    private void Step_19()
    {
        mHelpStep = 19;
        GameObject.Find("IBtn_Hand").SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        GameObject go = GameObject.Find("IBtn_LitGame"); //原点在中间
        Vector3 pos = transform.InverseTransformPoint(go.transform.position);
        SetTalk(go.transform.position + new Vector3(-0.15f, -0.1f, 0), OStringTable.GetString("Help_16"), 0);
        SetMask(new Rect(pos.x, pos.y, 150, 100));
        SetCollider(new Rect(pos.x, pos.y, 150, 100));
    }
    private void Step_20()
    {
        mHelpStep = 20;
        GameObject.Find("IBtn_LitGame").SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        GameObject go = GameObject.Find("Group_1/IBtn_Start_1"); //原点在中间
        Vector3 pos = transform.InverseTransformPoint(go.transform.position);
        SetTalk(go.transform.position + new Vector3(-0.15f, -0.1f, 0), OStringTable.GetString("Help_17"), 0);
        SetMask(new Rect(pos.x, pos.y, 150, 100));
        SetCollider(new Rect(pos.x, pos.y, 150, 100));
    }
    private void Step_21()
    {
        mHelpStep = 21;
        GameObject.Find("Group_1/IBtn_Start_1").SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);

    }
    private void Step_31()
    {
        mHelpStep = 31;
        SetMask(new Rect(0, 0, 0, 0));
        SetCollider(new Rect(0, 0, 770, 1140));
        SetTalk(Vector3.zero, OStringTable.GetString("Help_31"), 0);
    }
    private void Step_32()
    {
        mHelpStep = 32;
        SetMask(new Rect(0, 0, 0, 0));
        SetCollider(new Rect(0, 0, 770, 1140));
        SetTalk(Vector3.zero, OStringTable.GetString("Help_32"), 0);
    }
    private void Step_33()
    {
        mHelpStep = 33;
        GameObject go = GameObject.Find("Group_Gold"); //原点在中间
        // The hole is moved 15 local units to the right of the gold group's centre.
        Vector3 pos = transform.InverseTransformPoint(go.transform.position) + new Vector3(15, 0, 0);
        SetTalk(go.transform.position + new Vector3(0f, 0.1f, 0), OStringTable.GetString("Help_33"), 0);
        SetMask(new Rect(pos.x, pos.y, 240, 80));
        SetCollider(new Rect(pos.x, pos.y, 240, 80));
    }
    private void Step_34()
    {
        mHelpStep = 34;
        GameObject go = GameObject.Find("Panel_Shop"); //原点在中间
        Vector3 pos = transform.InverseTransformPoint(go.transform.position);
        SetTalk(go.transform.position + new Vector3(-0.15f, -0.5f), OStringTable.GetString("Help_34"), 3);
        SetMask(new Rect(pos.x, pos.y, 600, 460));
        // Only the shop panel is lit, but the collider covers the whole screen, so a tap anywhere
        // moves the tutorial on.
        SetCollider(new Rect(0, 0, 770, 1140));
    }


    void Update()
    {
        // Only steps 1, 4, 15 and 17 have per-frame work. Steps 4, 15 and 17 end through these
        // checks, not through OnNextStep.
        if (mHelpStep == 1)
        {
            Step_1_Update();
        }
        else if (mHelpStep == 4)
        {
            Step_4_Update();
        }
        else if (mHelpStep == 15)
        {
            Step_15_Update();
        }
        else if (mHelpStep == 17)
        {
            Step_17_Update();
        }
    }

    #endregion

    /// <summary>
    /// Each call moves the tutorial forward by at most one step. For steps 4, 15, 17 and 21 there
    /// is no branch, so a call during those steps does nothing.
    /// </summary>
    private void OnNextStep()
    {
        if (mHelpStep == 1)
        {
            Step_2();
        }
        else if (mHelpStep == 2)
        {
            GameObject.Find("IBtn_Water").SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            Step_3();
        }
        else if (mHelpStep == 3)
        {
            // Starts a 900-second water timer from now, then refreshes the water tips before the
            // timed step 4.
            GameDataCenter.Instance.mUseWaterTime = DateTime.Now;
            GameDataCenter.Instance.mUseWaterSeconds = 900;
            GameDataCenter.Instance.mLastRefresh = DateTime.Now;
            GameMainManager.Instance.UpdateWaterTips();
            Step_4();
        }
        else if (mHelpStep == 5)
        {
            // Steps 6 and 7 only change the talk text over the same monster. Time stays frozen
            // through them.
            mHelpStep = 6;
            SetTalk(mFirstEgg.transform.position, OStringTable.GetString("Help_5"), 0);
        }
        else if (mHelpStep == 6)
        {
            mHelpStep = 7;
            SetTalk(mFirstEgg.transform.position, OStringTable.GetString("Help_6"), 0);
        }
        else if (mHelpStep == 7)
        {
            Step_8();
        }
        else if (mHelpStep == 8)
        {
            Step_9();
        }
        else if (mHelpStep == 9)
        {
            GameObject.Find("Btn_Food_1").SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            Step_10();
        }
        else if (mHelpStep == 10)
        {
            Step_11();
        }
        else if (mHelpStep == 11)
        {
            Step_12();
        }
        else if (mHelpStep == 12)
        {
            Step_13();
        }
        else if (mHelpStep == 13)
        {
            Step_14();
        }
        else if (mHelpStep == 14)
        {
            GameObject.Find("IBtn_Food_1").SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            // Feeds with food item 1 once per call. The tutorial stays on step 14 until the count
            // of that item is zero or less.
            if (GameDataCenter.Instance.GetFoodCount(1) <= 0)
            {
                Step_15();
            }

        }
        else if (mHelpStep == 16)
        {
            GameObject.Find("IBtn_Hand").SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            Step_17();
        }
        else if (mHelpStep == 171)
        {
            Step_18();
        }
        else if (mHelpStep == 18)
        {
            Step_19();
        }
        else if (mHelpStep == 19)
        {
            Step_20();
        }
        else if (mHelpStep == 20)
        {
            Step_21();
        }
        else if (mHelpStep == 31)
        {
            Step_32();
        }
        else if (mHelpStep == 32)
        {
            Step_33();
        }
        else if (mHelpStep == 33)
        {
            GameObject.Find("Group_Gold").SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            Step_34();
        }
        else if (mHelpStep == 34)
        {
            // Step 999 and the cleared flag end the tutorial. Start would then destroy any new
            // helper.
            mHelpStep = 999;
            GameDataCenter.Instance.IsGameHelp = false;
            Destroy(gameObject, 0.2f);
        }
    }
    #region Collider
    private void SetCollider(Rect colliderRect)
    {
        // The box is centred on the Rect's x and y, with a depth of 1.
        Collider_Next.GetComponent<BoxCollider>().center = new Vector3(colliderRect.x, colliderRect.y, 0);
        Collider_Next.GetComponent<BoxCollider>().size = new Vector3(colliderRect.width, colliderRect.height, 1);
    }
    #endregion
    #region MaskRect
    private Rect mLastRect = new Rect(0, 0, 0, 0);
    private Color mAlpha0 = new Color(0, 0, 0, 0);
    private Color mBlack = Color.black;
    private void HideMask()
    {
        Texture_Mask.alpha = 0;
    }
    private void SetMask(Rect maskRect)
    {
        // Repaints the previous hole black before cutting the new one, so only one hole shows at a
        // time. An all-zero last rectangle skips this.
        if (mLastRect != new Rect(0, 0, 0, 0))
        {
            for (int x = (int)mLastRect.x; x < (int)(mLastRect.x + mLastRect.width); x++)
            {
                for (int y = (int)mLastRect.y; y < (int)(mLastRect.y + mLastRect.height); y++)
                {
                    mTexture_Mask.SetPixel(x, y, mBlack);
                }
            }
        }
        // Maps a centred rectangle in 770 by 1140 local units to texture pixels. Centre
        // coordinates are halved and shifted by 192 and 285 to the texture middle, and the size is
        // halved. For example, centre (0,0) with size 70 by 80 becomes x 174.5, y 265, size 35 by
        // 40, which clears pixel columns 174 to 208 and rows 265 to 304.
        maskRect = new Rect(maskRect.x / 2 + 192 - maskRect.width / 4, maskRect.y / 2 + 285 - maskRect.height / 4, maskRect.width / 2, maskRect.height / 2);
        Texture_Mask.alpha = 0.65f;
        for (int x = (int)maskRect.x; x < (int)(maskRect.x + maskRect.width); x++)
        {
            for (int y = (int)maskRect.y; y < (int)(maskRect.y + maskRect.height); y++)
            {
                mTexture_Mask.SetPixel(x, y, mAlpha0);
            }
        }
        // Stores the pixel-space rectangle, which is what the repaint above expects.
        mLastRect = maskRect;
        // Pixel changes reach the GPU only after Apply.
        mTexture_Mask.Apply();
    }
    #endregion
}
