// Stand-in for the Unity engine (no registry serves it): GameObject (components, activation,
// tag, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool activeFlag = true;
        internal bool isAsset;
        internal bool dontDestroy;
        string tagValue = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, Type.EmptyTypes)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            Host.Register(this, false);
            foreach (var t in components)
            {
                AddComponent(t);
            }
        }

        // Not registered anywhere yet (Instantiate and Host.CreatePrefab register it).
        internal GameObject(string name, bool rect)
        {
            this.name = name;
            tr = rect ? new RectTransform() : new Transform();
            tr.go = this;
            components.Add(tr);
        }

        public GameObject gameObject => this;

        public Transform transform
        {
            get
            {
                if (destroyed)
                {
                    throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
                }
                return tr;
            }
        }

        public string tag
        {
            get { return tagValue; }
            // Any string is accepted here, unlike Unity, which throws when the tag is not defined
            // in the tag manager.
            set { tagValue = value; }
        }

        public bool activeSelf => activeFlag;

        public bool activeInHierarchy => activeFlag && !destroyed && (tr.parentTr == null || tr.parentTr.go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeFlag == value)
            {
                return;
            }
            var sub = Subtree();
            var before = Host.ActiveStates(sub);
            activeFlag = value;
            Host.ApplyActivation(sub, before);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform) || (type == typeof(RectTransform) && tr is RectTransform))
            {
                return tr;
            }
            if (type == typeof(RectTransform))
            {
                var rt = new RectTransform();
                rt.go = this;
                rt.ReplaceTransform(tr);
                tr.destroyed = true;
                tr = rt;
                components[0] = rt;
                return rt;
            }
            // Attributes such as RequireComponent and DisallowMultipleComponent are not read here,
            // unlike Unity, which adds the required components and refuses a second copy.
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            Host.Activate(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components)
            {
                if (c is T t)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        // Active scene objects only; "a/b" names b whose parent is a ("/a/b": a is a root).
        public static GameObject Find(string name)
        {
            var parts = name.Split('/');
            bool rooted = name.StartsWith("/");
            foreach (var g in Host.scene)
            {
                if (!g.activeInHierarchy || g.name != parts[parts.Length - 1])
                {
                    continue;
                }
                var t = g.tr;
                int i = parts.Length - 2;
                for (; i >= 0 && parts[i] != ""; i--)
                {
                    t = t.parentTr;
                    if (t == null || t.go.name != parts[i])
                    {
                        break;
                    }
                }
                if ((i < 0 || parts[i] == "") && (!rooted || t.parentTr == null))
                {
                    return g;
                }
            }
            return null;
        }

        // This object and all below it, parents before children.
        internal List<GameObject> Subtree()
        {
            var list = new List<GameObject> { this };
            for (int i = 0; i < list.Count; i++)
            {
                foreach (var child in list[i].tr.children)
                {
                    list.Add(child.go);
                }
            }
            return list;
        }
    }
}
