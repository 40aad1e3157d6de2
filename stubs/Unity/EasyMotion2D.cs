// Stand-in for EasyMotion2D: sprites by name and rectangle, the sprite atlas, clips, animation and the renderer's named transforms.
using System.Collections.Generic;
using UnityEngine;

namespace EasyMotion2D
{
    public class Sprite : ScriptableObject
    {
        public Rect imageRect;
    }

    public class SpriteAtlasAsset : ScriptableObject
    {
        public Sprite[] sprites = new Sprite[0];
    }

    public class SpriteAnimationClip : ScriptableObject
    {
        public float length = 1;
    }

    public class SpriteAnimation : MonoBehaviour
    {
        Dictionary<string, SpriteAnimationClip> mClips = new Dictionary<string, SpriteAnimationClip>();
        float mPlayingUntil = -1;

        public void AddClip(SpriteAnimationClip clip, string newName) { mClips[newName] = clip; }
        /// <summary>An added clip plays for its length (a blank one for a second); a name never added leaves nothing playing.</summary>
        public void Play(string name)
        {
            mClips.TryGetValue(name, out SpriteAnimationClip clip);
            mPlayingUntil = mClips.ContainsKey(name) ? Time.time + (clip != null ? clip.length : 1) : -1;
        }
        public bool isPlaying { get { return Time.time < mPlayingUntil; } }
    }

    public class SpriteTransform
    {
        public string name;
        public Sprite overrideSprite;
    }

    public class SpriteRenderer : MonoBehaviour
    {
        public List<SpriteTransform> transforms = new List<SpriteTransform>();
        public SpriteTransform GetSpriteTransform(string name) { return transforms.Find(t => t.name == name); }
    }
}
