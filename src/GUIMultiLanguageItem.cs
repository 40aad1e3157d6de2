using UnityEngine;

public class GUIMultiLanguageItem : MonoBehaviour {


    public EMultiLanguageItem mType;

    public string mKey;

	// Use this for initialization
	void Start () {
        if(mType == EMultiLanguageItem.Text)
        {
          // Table strings hold a literal backslash-n, which is turned into a real line break here.
          this.GetComponent<UILabel>().text = OStringTable.GetString(mKey).Replace(@"\n","\n");
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    
}
