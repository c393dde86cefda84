// Stand-in for the Unity engine (not Unity): the built-in components that the game's scripts and
// the example's scenes use. Art and sound are placeholders: nothing is drawn or played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent { get; private set; }

        public Vector3 lossyScale
        {
            get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); }
        }

        /// <summary>World position: the parent's position and scale applied to localPosition.</summary>
        public Vector3 position
        {
            // Only the parent's position and scale are applied here; in Unity the parent's
            // rotation also turns the child's offset.
            get { return parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition); }
            set
            {
                if (parent == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 s = parent.lossyScale;
                Vector3 d = value - parent.position;
                localPosition = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
            }
        }

        /// <summary>Keeps the world position, as Unity does by default.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            if (parent != null)
            {
                parent.children.Remove(this);
            }
            parent = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            position = world;
        }

        public void Translate(Vector3 translation)
        {
            position += translation;
        }

        public void Rotate(Vector3 eulers)
        {
            rotation = rotation * Quaternion.Euler(eulers);
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1f;
        public float drag;

        internal Vector2 force;

        /// <summary>Force mode: the force, over the mass, acts for the next physics step.</summary>
        public void AddForce(Vector2 f)
        {
            force += f;
        }
    }

    public class Collider2D : Component
    {
    }

    /// <summary>An axis-aligned trigger box around the object's position, scaled with it.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
        public Vector2 offset;

        internal bool Overlaps(BoxCollider2D other)
        {
            Vector3 s = transform.lossyScale, o = other.transform.lossyScale;
            Vector3 c = transform.position + Vector3.Scale(s, offset), d = other.transform.position + Vector3.Scale(o, other.offset);
            return Math.Abs(c.x - d.x) * 2 < Math.Abs(size.x * s.x) + Math.Abs(other.size.x * o.x)
                && Math.Abs(c.y - d.y) * 2 < Math.Abs(size.y * s.y) + Math.Abs(other.size.y * o.y);
        }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }

    /// <summary>Keeps its parameters; the scenes stand in for the clips that read them.</summary>
    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool value) && value;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public void SetTrigger(string name)
        {
            bools[name] = true;
        }

        public void ResetTrigger(string name)
        {
            bools[name] = false;
        }

        internal override Component CloneFor(GameObject owner)
        {
            var c = (Animator)base.CloneFor(owner);
            c.bools = new Dictionary<string, bool>(bools);
            c.floats = new Dictionary<string, float>(floats);
            return c;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        float level = 1f;

        public AudioClip clip;

        public bool isPlaying { get; private set; }

        /// <summary>Kept within 0 to 1, as Unity does.</summary>
        public float volume
        {
            get { return level; }
            set { level = Mathf.Clamp(value, 0f, 1f); }
        }

        public void Play()
        {
            // isPlaying stays true until Pause or Stop; in Unity it turns false by itself when a
            // non-looping clip ends.
            isPlaying = true;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        Material shown;

        public bool enabled = true;

        /// <summary>With no material set, a default one is made, so the color can always be set.</summary>
        public Material material
        {
            get { return shown ?? (shown = new Material()); }
            set { shown = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Camera : Behaviour
    {
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }

    /// <summary>
    /// This is a plain holder of sizeDelta, separate from the object's Transform; in Unity a
    /// RectTransform is a Transform, so it also carries the object's position.
    /// </summary>
    public class RectTransform
    {
        public Vector2 sizeDelta;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform { get; } = new RectTransform();
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
    }
}
