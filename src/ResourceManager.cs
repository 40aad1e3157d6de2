/*
 * Loads a prefab from Resources under Prefabs and instantiates it.
 */
using UnityEngine;

public class ResourceManager : MonoBehaviour {
	public static GameObject CreateObject(string path)
	{
		return Instantiate(Resources.Load("Prefabs/" + path)) as GameObject;
	}
}
