// Stand-in for the Unity engine (no registry serves it): Object with Unity's null semantics,
// Instantiate (hierarchy cloning), Destroy and DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        string objectName = "";
        internal bool destroyed;

        public string name
        {
            get { return NameCore; }
            set { NameCore = value; }
        }

        internal virtual string NameCore
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public int GetInstanceID() => id;

        // A destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        /// <summary>
        /// Equals here is plain reference equality, so a destroyed object is not Equals to null
        /// even though == reports it as null; Unity's Equals follows the same null rule as its ==
        /// operator.
        /// </summary>
        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => id;

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, false, true);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays = false) where T : Object
        {
            return (T)Cloner.Clone(original, parent, worldPositionStays, false);
        }

        public static void Destroy(Object obj)
        {
            Host.Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // A component or GameObject that is not a root marks its whole root hierarchy as kept
            // here, while Unity only warns and keeps nothing unless the target is a root
            // GameObject or a component on one.
            var go = target as GameObject ?? (target as Component)?.go;
            if (go != null)
            {
                go.tr.root.go.dontDestroy = true;
            }
        }
    }

    // The cloning rule of the contract: fresh instances, serialized fields copied, references
    // inside the cloned hierarchy remapped to the clones.
    static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool stays, bool noParent)
        {
            if (original is null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var srcRoot = original as GameObject ?? (original as Component)?.go;
            if (srcRoot == null)
            {
                var copy = (Object)New(original.GetType());
                CopyFields(original, copy, null, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var src = srcRoot.Subtree();
            var made = new List<GameObject>();
            foreach (var g in src)
            {
                var n = new GameObject(g == srcRoot ? g.name + "(Clone)" : g.name, g.tr is RectTransform);
                n.tag = g.tag;
                n.activeFlag = g.activeFlag;
                n.tr.CopyLocal(g.tr);
                if (g != srcRoot)
                {
                    n.tr.Attach((Transform)map[g.tr.parentTr]);
                }
                map[g] = n;
                map[g.tr] = n.tr;
                foreach (var c in g.components)
                {
                    if (c is Transform)
                    {
                        continue;
                    }
                    var nc = (Component)New(c.GetType());
                    nc.go = n;
                    n.components.Add(nc);
                    map[c] = nc;
                }
                made.Add(n);
            }
            foreach (var pair in map)
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, pair.Value, map, 0);
                    if (c is Behaviour b)
                    {
                        ((Behaviour)pair.Value).enabledFlag = b.enabledFlag;
                    }
                }
            }
            var root = made[0];
            if (noParent || parent is null)
            {
                root.tr.localPosition = srcRoot.tr.position;
                root.tr.localRotation = srcRoot.tr.rotation;
            }
            else
            {
                var wp = srcRoot.tr.position;
                var wr = srcRoot.tr.rotation;
                root.tr.Attach(parent);
                if (stays)
                {
                    root.tr.position = wp;
                    root.tr.rotation = wr;
                }
            }
            bool asset = !(parent is null) && !noParent && parent.go.isAsset;
            foreach (var n in made)
            {
                Host.Register(n, asset);
            }
            if (!asset)
            {
                foreach (var n in made)
                {
                    if (n.activeInHierarchy)
                    {
                        foreach (var c in n.components.ToArray())
                        {
                            Host.Activate(c);
                        }
                    }
                }
            }
            return map[original];
        }

        internal static object New(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(t);
            }
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (var t = src.GetType(); t != null && t != typeof(object) && t != typeof(Object)
                && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || (!f.IsPublic && t.Assembly != typeof(Cloner).Assembly && !f.IsDefined(typeof(SerializeField), false)))
                    {
                        continue;
                    }
                    if (TryCopy(f.GetValue(src), map, depth, out object v))
                    {
                        f.SetValue(dst, v);
                    }
                }
            }
        }

        static bool TryCopy(object value, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = value;
            // Every value type is copied as it is, and a null reference stays null. Unity copies
            // only serializable structs, and it turns a null field of a serializable class into a
            // fresh empty instance when it clones.
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return true;
            }
            if (value is Object o)
            {
                if (map != null && map.TryGetValue(o, out Object m))
                {
                    result = m;
                }
                return true;
            }
            var t = value.GetType();
            if (depth > 10)
            {
                return false;
            }
            if (t.IsArray)
            {
                var a = (Array)value;
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    TryCopy(a.GetValue(i), map, depth + 1, out object e);
                    n.SetValue(e, i);
                }
                result = n;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)value)
                {
                    TryCopy(item, map, depth + 1, out object e);
                    n.Add(e);
                }
                result = n;
                return true;
            }
            var asm = t.Assembly.GetName().Name;
            if ((t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Delegate).IsAssignableFrom(t)
                && t.Assembly != typeof(object).Assembly && !asm.StartsWith("System") && !asm.StartsWith("Newtonsoft"))
            {
                result = New(t);
                CopyFields(value, result, map, depth + 1);
                return true;
            }
            return false;
        }
    }
}
