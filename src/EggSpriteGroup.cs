/*
 * Asset container holding the single EasyMotion2D sprite used for an egg.
 */
using UnityEngine;
using EasyMotion2D;

public class EggSpriteGroup : ScriptableObject
{
    public EasyMotion2D.Sprite mEggSprite;
}
