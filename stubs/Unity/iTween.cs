// Stand-in for iTween: MoveTo along a position or a path over a time, after a delay; Hash and Stop.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear }

    Vector3[] mPoints;
    bool mIsLocal;
    float mTime, mDelay, mElapsed;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Stop(target);
        iTween tween = target.AddComponent<iTween>();
        tween.mIsLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
        tween.mTime = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1;
        tween.mDelay = args.ContainsKey("delay") ? System.Convert.ToSingle(args["delay"]) : 0;
        Vector3 start = tween.mIsLocal ? target.transform.localPosition : target.transform.position;
        if (args.ContainsKey("path"))
        {
            Vector3[] path = (Vector3[])args["path"];
            tween.mPoints = new Vector3[path.Length + 1];
            tween.mPoints[0] = start;
            path.CopyTo(tween.mPoints, 1);
        }
        else tween.mPoints = new[] { start, (Vector3)args["position"] };
    }

    public static void Stop(GameObject target)
    {
        iTween tween = target.GetComponent<iTween>();
        if (tween != null) Destroy(tween);
    }

    void Update()
    {
        mElapsed += Time.deltaTime;
        if (mElapsed < mDelay) return;
        float f = mTime <= 0 ? 1 : Mathf.Clamp01((mElapsed - mDelay) / mTime);
        float along = f * (mPoints.Length - 1);
        int i = Mathf.Min((int)along, mPoints.Length - 2);
        // This stub moves in straight segments with linear timing and ignores any easetype
        // argument, unlike iTween, whose paths curve through the points and whose default easing
        // is not linear.
        Vector3 p = Vector3.Lerp(mPoints[i], mPoints[i + 1], along - i);
        if (mIsLocal) transform.localPosition = p; else transform.position = p;
        if (f >= 1) Destroy(this);
    }
}
