// Stand-in for the Unity engine (no registry serves it): Resources.Load over the assets that the
// host adds with Host.AddResource.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly List<Object> assets = new List<Object>();

        // The asset named path: for a Component type, that component of the asset GameObject.
        public static T Load<T>(string path) where T : Object
        {
            foreach (var a in assets)
            {
                if (a.destroyed || a.name != path)
                {
                    continue;
                }
                if (a is T t)
                {
                    return t;
                }
                if (a is GameObject g && g.GetComponent<T>() is T c)
                {
                    return c;
                }
            }
            return null;
        }

        internal static void Add(Object asset)
        {
            assets.Add(asset);
        }

        internal static void Clear()
        {
            assets.Clear();
        }
    }
}
