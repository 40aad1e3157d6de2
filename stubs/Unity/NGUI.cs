// Stand-in for NGUI: widgets that hold their values, panels, the atlas, popup list, localization and tweens.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public float alpha { get { return color.a; } set { color.a = value; } }
    public int depth;
    public int width = 100;
    public int height = 100;
    /// <summary>
    /// Does nothing here, while NGUI resizes the widget to its sprite's or texture's native size.
    /// </summary>
    public void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public string spriteName = "";
    public UIAtlas atlas;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UIPanel : MonoBehaviour
{
    public float alpha = 1;
    public void Refresh() { }
}

public class UISlider : MonoBehaviour
{
    /// <summary>
    /// A plain field here: setting it neither redraws the slider nor runs change callbacks, as
    /// NGUI's slider does.
    /// </summary>
    public float value;
    public float alpha = 1;
}

public class UIInput : MonoBehaviour
{
}

public class UISpriteData
{
    public string name;
    public int x, y, width, height;
}

public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();
}

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 960;
}

public class UIScrollView : MonoBehaviour
{
    /// <summary>
    /// Does nothing here, while NGUI moves the scroll view back to its starting position.
    /// </summary>
    public void ResetPosition() { }
}

public class EventDelegate
{
    public delegate void Callback();
    Callback mCallback;
    public static void Add(List<EventDelegate> list, Callback callback) { list.Add(new EventDelegate { mCallback = callback }); }
    public static void Execute(List<EventDelegate> list) { foreach (EventDelegate d in list.ToArray()) d.mCallback(); }
}

public class UIPopupList : MonoBehaviour
{
    public static UIPopupList current;
    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    string mValue;
    public string value
    {
        get { return mValue; }
        set
        {
            if (mValue == value) return;
            mValue = value;
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }
}

public class Localization : MonoBehaviour
{
    public TextAsset[] languages;
    public string currentLanguage;
    public static Localization instance { get { return (Localization)Object.FindObjectsOfType(typeof(Localization)).FirstOrDefault(); } }
}

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state) { go.SetActive(state); }
}

/// <summary>What the host's buttons carry: a click sends functionName to target with the button's GameObject.</summary>
public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;
    void OnClick()
    {
        // A null target sends nothing here, while NGUI's UIButtonMessage sends to its own
        // GameObject when no target is set.
        if (target != null) target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}

/// <summary>Moves one value from where it is to the end value over the duration.</summary>
public abstract class UITweener : MonoBehaviour
{
    public float duration;
    float mElapsed;
    protected abstract void Sample(float factor, bool finished);
    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T tween = go.GetComponent<T>() ?? go.AddComponent<T>();
        tween.duration = duration;
        tween.mElapsed = 0;
        tween.enabled = true;
        tween.Capture();
        if (duration <= 0) { tween.Sample(1, true); tween.enabled = false; }
        return tween;
    }
    protected abstract void Capture();
    void Update()
    {
        // Time.deltaTime is already scaled by Time.timeScale, so at timeScale 0 this tween
        // freezes, while NGUI tweens ignore the time scale by default.
        mElapsed += Time.deltaTime;
        float f = duration <= 0 ? 1 : Mathf.Clamp01(mElapsed / duration);
        Sample(f, f >= 1);
        if (f >= 1) enabled = false;
    }
}

/// <summary>A tween of a transform's vector.</summary>
public abstract class TweenVector : UITweener
{
    public Vector3 from, to;
    protected abstract Vector3 value { get; set; }
    protected override void Capture() { from = value; }
    protected override void Sample(float f, bool finished) { value = finished ? to : Vector3.Lerp(from, to, f); }
    protected static T Begin<T>(GameObject go, float duration, Vector3 to) where T : TweenVector
    {
        T t = go.GetComponent<T>() ?? go.AddComponent<T>();
        t.to = to;
        return Begin<T>(go, duration);
    }
}

public class TweenPosition : TweenVector
{
    protected override Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }
    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos) { return Begin<TweenPosition>(go, duration, pos); }
}

public class TweenScale : TweenVector
{
    protected override Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }
    public static TweenScale Begin(GameObject go, float duration, Vector3 scale) { return Begin<TweenScale>(go, duration, scale); }
}

public class TweenAlpha : UITweener
{
    public float from, to;
    float value
    {
        get { UIWidget w = GetComponent<UIWidget>(); UIPanel p = GetComponent<UIPanel>(); return w != null ? w.alpha : p != null ? p.alpha : 1; }
        set { UIWidget w = GetComponent<UIWidget>(); UIPanel p = GetComponent<UIPanel>(); if (w != null) w.alpha = value; if (p != null) p.alpha = value; }
    }
    protected override void Capture() { from = value; }
    protected override void Sample(float f, bool finished) { value = finished ? to : Mathf.Lerp(from, to, f); }
    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha t = go.GetComponent<TweenAlpha>() ?? go.AddComponent<TweenAlpha>();
        t.to = alpha;
        return Begin<TweenAlpha>(go, duration);
    }
}

public class TweenColor : UITweener
{
    public Color from, to;
    protected override void Capture() { UIWidget w = GetComponent<UIWidget>(); from = w != null ? w.color : Color.white; }
    protected override void Sample(float f, bool finished)
    {
        UIWidget w = GetComponent<UIWidget>();
        if (w != null) w.color = finished ? to : new Color(Mathf.Lerp(from.r, to.r, f), Mathf.Lerp(from.g, to.g, f), Mathf.Lerp(from.b, to.b, f), Mathf.Lerp(from.a, to.a, f));
    }
    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor t = go.GetComponent<TweenColor>() ?? go.AddComponent<TweenColor>();
        t.to = color;
        return Begin<TweenColor>(go, duration);
    }
}
