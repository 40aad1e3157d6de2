using UnityEngine;


using Sina_API_iOS;


/// <summary>
/// Empty component; it has no behaviour of its own.
/// </summary>
public class Hello : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
