// Stand-in for Unity's assets, audio, camera and plain physics (UnityEngine): no rigid bodies, boxes in the x-y plane.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class ScriptableObject : Object { }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }

    public class AudioClip : Object
    {
        /// <summary>Blank clips last a second.</summary>
        public float length = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop;
        float mStarted = -1;
        public bool isPlaying { get { return mStarted >= 0 && clip != null && (loop || Time.time - mStarted < clip.length); } }
        public void Play() { mStarted = Time.time; }
        public void Stop() { mStarted = -1; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        Color[] mPixels;
        public Texture2D(int width, int height) { this.width = width; this.height = height; mPixels = new Color[width * height]; }
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) mPixels[y * width + x] = color; }
        /// <summary>
        /// Out-of-range coordinates give a default colour here, whereas Unity clamps or repeats
        /// them by the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) { return x >= 0 && y >= 0 && x < width && y < height ? mPixels[y * width + x] : new Color(); }
        /// <summary>
        /// Empty here, while Unity's Apply uploads pixel changes to the GPU; GetPixel here reads
        /// the array directly.
        /// </summary>
        public void Apply() { }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    /// <summary>Maps a screen point to world: the screen centre is 0,0.</summary>
    public class Camera : Behaviour
    {
        /// <summary>
        /// The camera's own position, its projection and the input z are all ignored here, unlike
        /// Unity, which uses them.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) { return new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, 0); }
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(p), new Vector3(0, 0, 1)); }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal virtual bool Holds(Vector3 p) { return false; }
        internal virtual Rect Box() { return new Rect(); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Rect Box()
        {
            Vector3 s = transform.lossyScale;
            Vector3 c = transform.position + Vector3.Scale(s, center);
            float w = Math.Abs(size.x * s.x), h = Math.Abs(size.y * s.y);
            return new Rect(c.x - w / 2, c.y - h / 2, w, h);
        }
        internal override bool Holds(Vector3 p) { Rect r = Box(); return p.x >= r.x && p.x <= r.x + r.width && p.y >= r.y && p.y <= r.y + r.height; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics
    {
        internal static HashSet<(Collider, Collider)> mTouching = new HashSet<(Collider, Collider)>();

        static List<Collider> Active()
        {
            return Host.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.mComponents.OfType<Collider>())
                .Where(c => c.enabled && !c.mDestroyed).ToList();
        }

        /// <summary>Hits the nearest active box collider whose box holds the ray's point.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance)
        {
            // The ray's direction and the distance argument are ignored here, unlike Unity, where
            // distance limits how far a hit may be.
            Collider best = Active().Where(c => c.Holds(ray.origin)).OrderBy(c => c.transform.position.z).FirstOrDefault();
            hit = new RaycastHit { collider = best };
            return best != null;
        }

        /// <summary>Overlapping boxes get OnCollisionStay each frame; triggers get OnTriggerEnter once, then OnTriggerStay.</summary>
        internal static void Simulate()
        {
            List<Collider> all = Active();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (a.gameObject == b.gameObject || !Overlap(a.Box(), b.Box())) continue;
                    now.Add((a, b));
                    bool first = !mTouching.Contains((a, b));
                    foreach ((Collider self, Collider other) in new[] { (a, b), (b, a) })
                    {
                        if (!self || !other || !self.enabled || !other.enabled) continue;
                        if (a.isTrigger || b.isTrigger)
                            self.gameObject.SendMessage(first ? "OnTriggerEnter" : "OnTriggerStay", other, SendMessageOptions.DontRequireReceiver);
                        else
                            self.gameObject.SendMessage("OnCollisionStay", new Collision { collider = other }, SendMessageOptions.DontRequireReceiver);
                    }
                }
            // No OnTriggerExit, OnCollisionEnter or OnCollisionExit is ever sent here, although
            // Unity sends them.
            mTouching = now;
        }

        static bool Overlap(Rect a, Rect b)
        {
            return a.x < b.x + b.width && b.x < a.x + a.width && a.y < b.y + b.height && b.y < a.y + a.height;
        }
    }
}
