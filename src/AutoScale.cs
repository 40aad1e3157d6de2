/*
 * Keeps the UIRoot on this object sized to a 640x960 design resolution while the window changes.
 * It also gives static helpers that map the mouse into a transform's local space or onto the first
 * collider hit. Start caches the design size and the UIRoot. Each Update compares the screen with
 * the last size seen and rescales only when it differs. The resulting virtual width and height are
 * published in the static mAutoWidth and mAutoHeight.
 */
using UnityEngine;

public class AutoScale : MonoBehaviour {

    //==============================================Screen
    static int SCREEN_WIDTH = 640;
    static int SCREEN_HEIGHT = 960;
    private int mScreenWidth;
    private int mScreenHeight;

    //==================================================UIROOT
    private UIRoot root;

    //==================================================ALL GAME AUTO SCALE
    public static int mAutoWidth = 640;
    public static int mAutoHeight = 960;


    // Use this for initialization
    void Start () 
    {
        // The last-seen size starts at the design size, so the first Update rescales unless the
        // screen is exactly 640x960. In that case the 640x960 defaults already match.
        mScreenWidth = SCREEN_WIDTH;
        mScreenHeight = SCREEN_HEIGHT;
        // ScaleScreen writes root.manualHeight, so a UIRoot must sit on the same GameObject.
        root = GetComponent<UIRoot>();
    }
    void ScaleScreen()
    {
        //寬比例較大
        if ((float)Screen.width / (float)Screen.height < (float)SCREEN_WIDTH / (float)SCREEN_HEIGHT)
        {
            root.manualHeight = (SCREEN_WIDTH * Screen.height / Screen.width);
            mAutoWidth = SCREEN_WIDTH;
            mAutoHeight = (SCREEN_WIDTH * Screen.height / Screen.width);
        }
        //高比例較大
        else
        {
            // A screen as wide as or wider than 2:3 keeps height 960. For 1536x2048, width =
            // 960*1536/2048 = 720.
            root.manualHeight = SCREEN_HEIGHT;
            mAutoWidth = (SCREEN_HEIGHT * Screen.width / Screen.height);
            mAutoHeight = SCREEN_HEIGHT;
        }
    }
    void CheckScreen()
    {
        if (mScreenWidth != Screen.width || mScreenHeight != Screen.height)
        {
            mScreenWidth = Screen.width;
            mScreenHeight = Screen.height;
            ScaleScreen();
        }
    }
	// Update is called once per frame
	void Update () 
    {
        CheckScreen();
	}
    public static Vector3 GetTouch(Camera viewCamera, Transform trans)
    {
        // Input.mousePosition has z 0, so only x and y come from the mouse; the camera decides the
        // depth of the world point.
        Vector3 touchWorld = viewCamera.ScreenToWorldPoint(Input.mousePosition);
        Vector3 touchLocal = trans.InverseTransformPoint(touchWorld);
        return touchLocal;
    }
    public static GameObject GetTouchObject(Camera viewCamera)
    {
        GameObject returnObject = null;
        RaycastHit hit;
        Ray ray = viewCamera.ScreenPointToRay(Input.mousePosition);
        // Only 3D colliders within 10000 units are tested; when nothing is hit the method returns
        // null.
        if (Physics.Raycast(ray, out hit, 10000f))
        {
            returnObject = hit.collider.gameObject;
        }
        return returnObject;
    } 
}
