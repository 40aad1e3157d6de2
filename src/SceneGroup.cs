/*
 * Asset holding a scene's background and bottle textures and its collider object.
 */
using UnityEngine;

public class SceneGroup : ScriptableObject {

    public Texture mTextureBG;

    public Texture mTextureBottle;

    public GameObject mCollider;
}
