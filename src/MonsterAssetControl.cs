/*
 * Asset containers: MonsterInsTools lists sprites and sprite groups. Each MonsterSpriteGroup holds
 * a monster's normal sprite, its amazing sprite and the amazing animation clip.
 */
using UnityEngine;
using EasyMotion2D;

public class MonsterInsTools : ScriptableObject
{
    public EasyMotion2D.Sprite[] Sprites;

    public MonsterSpriteGroup[] Groups;
}




public class MonsterSpriteGroup : ScriptableObject
{
    public EasyMotion2D.Sprite mNormal;

    public EasyMotion2D.Sprite mAmazing;

    public SpriteAnimationClip mAmazingClip;
}
