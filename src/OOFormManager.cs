/*
 * Asset that holds the list of table text assets.
 */
using UnityEngine;
using System.Collections.Generic;

public class OOFormManager : ScriptableObject{
 
    public  List<TextAsset> mTableList = new List<TextAsset>();
}
