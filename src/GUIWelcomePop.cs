/*
 * Welcome banner that polls each frame, setting the head texture once when the head list has an
 * entry for the current open id and keeping the name label equal to mQQName. Show slides it to y
 * -70 and schedules Hide after three seconds, which slides it to y 5.
 */
using UnityEngine;

public class GUIWelcomePop : MonoBehaviour {

    public UILabel Label_Name;
    public UITexture Texture_Head;

    bool mHeadInit = false;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (mHeadInit == false && OOWWW.Instance.mPlayerOpenID != string.Empty && GameDataCenter.Instance.mNet_HeadList[OOWWW.Instance.mPlayerOpenID] != null)
        {
            Texture_Head.mainTexture = (Texture2D)GameDataCenter.Instance.mNet_HeadList[OOWWW.Instance.mPlayerOpenID];
            mHeadInit = true;
        }

        if (GameDataCenter.Instance.mQQName != Label_Name.text)
        {
            Label_Name.text = GameDataCenter.Instance.mQQName;
        }
    }

    public void Show()
    {
        TweenPosition.Begin(this.gameObject, 0.5f, new Vector3(0,-70, 0));

        Invoke("Hide", 3.0f);
    }

    public void Hide()
    {
        TweenPosition.Begin(this.gameObject, 0.5f, new Vector3(0, 5f, 0));
    }
}
