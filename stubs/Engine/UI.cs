// Stand-in for the Unity engine (no registry serves it): the UI. UnityEngine.UI: Graphic, Text,
// Image, Button, BaseMeshEffect, VertexHelper, UIVertex, CanvasUpdate; UnityEngine: Sprite, Font;
// UnityEngine.Events: UnityEvent, UnityAction. Nothing is drawn: Graphic.Rebuild only builds the
// vertices that the engine would, so mesh effects can be run and read.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class UnityEvent
    {
        [NonSerialized]
        private List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            listeners.RemoveAll(l => l == call);
        }

        // Listeners added or removed while invoking take effect from the next Invoke.
        public void Invoke()
        {
            foreach (var listener in listeners.ToArray())
            {
                listener();
            }
        }
    }
}

namespace UnityEngine
{
    public class Font : Object
    {
    }

    public class Sprite : Object
    {
        private Rect spriteRect;
        private Vector4 spriteBorder;

        public Rect rect => spriteRect;
        // Left, bottom, right, top, in the rect's units.
        public Vector4 border => spriteBorder;

        // Stand-in signature: the pivot is ignored; the border is given directly.
        public static Sprite Create(Texture texture, Rect rect, Vector2 pivot, Vector4 border = default)
        {
            return new Sprite { spriteRect = rect, spriteBorder = border };
        }
    }
}

namespace UnityEngine.UI
{
    public enum CanvasUpdate
    {
        Prelayout,
        Layout,
        PostLayout,
        PreRender,
        LatePreRender,
        MaxUpdateValue,
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }

    public class VertexHelper
    {
        private readonly List<UIVertex> vertices = new List<UIVertex>();

        public int currentVertCount => vertices.Count;

        public void Clear()
        {
            vertices.Clear();
        }

        public void PopulateUIVertex(ref UIVertex vertex, int i)
        {
            vertex = vertices[i];
        }

        public void SetUIVertex(UIVertex vertex, int i)
        {
            vertices[i] = vertex;
        }

        // Stand-in helper: one quad from four corners given in drawing order.
        internal void AddQuad(Vector2 v0, Vector2 v1, Vector2 v2, Vector2 v3, Color color)
        {
            foreach (var v in new[] { v0, v1, v2, v3 })
            {
                vertices.Add(new UIVertex { position = new Vector3(v.x, v.y, 0f), color = color });
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        private Color graphicColor = Color.white;

        public virtual Color color
        {
            get { return graphicColor; }
            set { graphicColor = value; }
        }

        public RectTransform rectTransform => transform as RectTransform;

        // Stand-in only: the vertices of the last Rebuild (the engine hands them to the canvas).
        [field: NonSerialized]
        public VertexHelper mesh { get; private set; }

        protected Rect Area => rectTransform != null ? rectTransform.rect : new Rect(0f, 0f, 0f, 0f);

        // One quad over the rect: bottom-left, top-left, top-right, bottom-right.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            Rect r = Area;
            vh.AddQuad(new Vector2(r.xMin, r.yMin), new Vector2(r.xMin, r.yMax), new Vector2(r.xMax, r.yMax),
                new Vector2(r.xMax, r.yMin), color);
        }

        // Builds the mesh, then lets each enabled mesh effect on this object modify it.
        public virtual void Rebuild(CanvasUpdate update)
        {
            var vh = new VertexHelper();
            OnPopulateMesh(vh);
            foreach (var effect in GetComponents<BaseMeshEffect>())
            {
                if (effect.enabled)
                {
                    effect.ModifyMesh(vh);
                }
            }
            mesh = vh;
        }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public float lineSpacing { get; set; } = 1f;

        // One quad per visible character, left to right from the rect's top-left, each
        // fontSize/2 wide and fontSize high: top-left, top-right, bottom-right, bottom-left.
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            Rect r = Area;
            float width = fontSize / 2f;
            float x = r.xMin;
            float top = r.yMax;
            foreach (char c in text ?? "")
            {
                if (c == '\n')
                {
                    x = r.xMin;
                    top -= fontSize * lineSpacing;
                    continue;
                }
                if (!char.IsWhiteSpace(c))
                {
                    float bottom = top - fontSize;
                    vh.AddQuad(new Vector2(x, top), new Vector2(x + width, top), new Vector2(x + width, bottom),
                        new Vector2(x, bottom), color);
                }
                x += width;
            }
        }
    }

    public class Image : Graphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled,
        }

        public Sprite sprite { get; set; }
        public Type type { get; set; } = Type.Simple;

        public void SetNativeSize()
        {
            if (sprite != null && rectTransform != null)
            {
                rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
            }
        }

        // Sliced with a bordered sprite: 3x3 cells, column by column (x outer, y inner), each
        // (xmin,ymin), (xmin,ymax), (xmax,ymax), (xmax,ymin). Anything else: one quad.
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            if (type != Type.Sliced || sprite == null || sprite.border.sqrMagnitude <= 0f)
            {
                base.OnPopulateMesh(vh);
                return;
            }
            vh.Clear();
            Rect r = Area;
            Vector4 b = sprite.border;
            float[] xs = { r.xMin, r.xMin + b.x, r.xMax - b.z, r.xMax };
            float[] ys = { r.yMin, r.yMin + b.y, r.yMax - b.w, r.yMax };
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    vh.AddQuad(new Vector2(xs[i], ys[j]), new Vector2(xs[i], ys[j + 1]), new Vector2(xs[i + 1], ys[j + 1]),
                        new Vector2(xs[i + 1], ys[j]), color);
                }
            }
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        protected Graphic graphic => GetComponent<Graphic>();

        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class Button : UIBehaviour
    {
        [Serializable]
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        private ButtonClickedEvent clickedEvent = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return clickedEvent; }
            set { clickedEvent = value; }
        }
    }
}
