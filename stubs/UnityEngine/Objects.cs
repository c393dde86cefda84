// Stand-in for the Unity engine (not Unity): objects, game objects and components, with the
// lookups, Instantiate and Destroy that the game's scripts use. Written from those callers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        internal bool destroyed;

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            // Only game objects are destroyed in this stub; passing a component does nothing,
            // whereas Unity removes that component from its game object.
            if (obj is GameObject go)
            {
                Engine.Destroy(go, t);
            }
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var clone = new GameObject(original.name + "(Clone)", false);
            clone.tag = original.tag;
            clone.activeSelf = original.activeSelf;
            clone.transform.localScale = original.transform.localScale;
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            // Only the original's own components are copied, so child objects under its transform
            // are not cloned in this stub, unlike Unity's Instantiate, which copies the whole
            // hierarchy.
            foreach (Component c in original.components)
            {
                if (!(c is Transform))
                {
                    clone.components.Add(c.CloneFor(clone));
                }
            }
            Engine.Join(clone);
            return clone;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.objects)
            {
                T found = go.activeInHierarchy ? go.GetComponent<T>() : null;
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene;

        public string tag = "Untagged";

        public bool activeSelf { get; internal set; } = true;

        public Transform transform { get; }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool join)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            if (join)
            {
                Engine.Join(this);
            }
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            c.gameObject = this;
            components.Add(c);
            if (inScene && !Engine.building && activeInHierarchy && c is MonoBehaviour b)
            {
                Engine.Awaken(b);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        public Component GetComponent(string type)
        {
            return components.Find(c => c.GetType().Name == type);
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (inScene && !Engine.building && was != activeInHierarchy)
            {
                Engine.ActiveChanged(this, value);
            }
        }

        /// <summary>Calls the named method on each script of this object, as an animation event does.</summary>
        public void SendMessage(string methodName)
        {
            foreach (MonoBehaviour b in components.FindAll(c => c is MonoBehaviour))
            {
                Engine.Send(b, methodName);
            }
        }

        /// <summary>Finds an active object by name, or by a "Parent/Child" path.</summary>
        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            foreach (GameObject go in Engine.objects)
            {
                if (go.activeInHierarchy && Matches(go.transform, path, path.Length - 1))
                {
                    return go;
                }
            }
            return null;
        }

        static bool Matches(Transform t, string[] path, int i)
        {
            if (t == null || t.gameObject.name != path[i])
            {
                return false;
            }
            return i == 0 || Matches(t.parent, path, i - 1);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        internal virtual Component CloneFor(GameObject owner)
        {
            // MemberwiseClone makes a shallow copy, so list or array fields stay shared with the
            // original, and fields that refer to the original's own objects still point at them.
            // Unity's Instantiate gives the clone its own copies of serialized fields and remaps
            // such references to the clone.
            var c = (Component)MemberwiseClone();
            c.gameObject = owner;
            return c;
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.stopped = true;
            }
        }

        /// <summary>Stops only coroutines running this same enumerator, as in Unity.</summary>
        public void StopCoroutine(IEnumerator routine)
        {
            Engine.routines.ForEach(c => c.stopped |= c.owner == this && c.routine == routine);
        }

        public void StopAllCoroutines()
        {
            Engine.routines.ForEach(c => c.stopped |= c.owner == this);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, at = Engine.scaledTime + time });
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal double resumeAt;
        internal int resumeFrame;
        internal bool stopped;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    public class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }
}
