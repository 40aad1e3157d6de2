using UnityEngine;

public class ResourceManager : MonoBehaviour {
	public static GameObject CreateObject(string path)
	{
		GameObject returnObj = null;
		returnObj = Instantiate(Resources.Load("Prefabs/" + path)) as GameObject;
		return returnObj;
	}
}
