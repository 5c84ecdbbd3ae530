// Stand-in for LINQ to GameObject (no registry serves it): walking a GameObject's hierarchy.
using System.Collections.Generic;
using UnityEngine;

namespace Unity.Linq
{
    public static class GameObjectExtensions
    {
        public static IEnumerable<GameObject> Children(this GameObject origin)
        {
            var transform = origin.transform;
            for (int i = 0; i < transform.childCount; i++)
            {
                yield return transform.GetChild(i).gameObject;
            }
        }

        // The object first, then each child's subtree in order (depth first).
        public static IEnumerable<GameObject> DescendantsAndSelf(this GameObject origin)
        {
            yield return origin;
            foreach (var child in origin.Children())
            {
                foreach (var descendant in child.DescendantsAndSelf())
                {
                    yield return descendant;
                }
            }
        }

        public static IEnumerable<T> OfComponent<T>(this IEnumerable<GameObject> source) where T : Component
        {
            foreach (var gameObject in source)
            {
                var component = gameObject.GetComponent<T>();
                if (component != null)
                {
                    yield return component;
                }
            }
        }
    }
}
