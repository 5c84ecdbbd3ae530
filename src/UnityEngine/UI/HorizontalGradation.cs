/*
 * Mesh effect that tints a graphic's vertices from leftColor to rightColor. ModifyMesh goes
 * through ModifyVertices, which weights non-Image graphics and simple Images by quad corner and
 * sliced Images by x position; other Image types are left untouched. Offset is added to every
 * weight, and Color.Lerp clamps the sum to 0..1, so an offset of 0.5 turns the left edge half way
 * to rightColor.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace UnityEngine.UI
{
    public class HorizontalGradation : BaseMeshEffect
    {
        [SerializeField, Range(-1.5f, 1.5f)]
        private float Offset = 0;
        [SerializeField]
        private Color leftColor = Color.white;
        [SerializeField]
        private Color rightColor = Color.white;

        private void ModifyVertices(VertexHelper vh)
        {
            if (!(base.graphic is Image) || (base.graphic as Image).type == Image.Type.Simple)
            {
                ModifySimpleVertices(vh);
            }
            else if ((base.graphic as Image).type == Image.Type.Sliced)
            {
                ModifySliceVertices(vh);
            }
        }
        private void ModifySimpleVertices(VertexHelper vh)
        {
            // Text glyph quads list corners as top-left, top-right, bottom-right, bottom-left,
            // while an Image's simple quad lists bottom-left, top-left, top-right, bottom-right,
            // so the right-edge indices differ.
            int topRight, bottomRight;
            if (base.graphic is Text)
            {
                topRight = 1;
                bottomRight = 2;
            }
            else
            {
                topRight = 2;
                bottomRight = 3;
            }

            var vertex = new UIVertex();
            for (int i = 0; i < vh.currentVertCount; ++i)
            {
                vh.PopulateUIVertex(ref vertex, i);
                // Assumes four vertices per quad, so the corner index repeats for each glyph or
                // quad.
                int corner = i % 4;
                float t = (corner == topRight || corner == bottomRight) ? 1f : 0f;
                vertex.color = Color.Lerp(leftColor, rightColor, t + Offset);
                vh.SetUIVertex(vertex, i);
            }
        }
        private void ModifySliceVertices(VertexHelper vh)
        {
            var vertex = new UIVertex();
            vh.PopulateUIVertex(ref vertex, 0);
            var left = vertex.position.x;
            // The last vertex is on the far right edge, both of the nine-cell sliced mesh and of
            // the plain quad that a sprite without borders gives.
            vh.PopulateUIVertex(ref vertex, vh.currentVertCount - 1);
            var right = vertex.position.x;
            // The leftmost and rightmost x span the whole mesh, so the gradient runs across the
            // full sliced width, not per cell.
            var width = right - left;

            for (int i = 0; i < vh.currentVertCount; ++i)
            {
                vh.PopulateUIVertex(ref vertex, i);
                // Weight is the vertex's share of that width: left -50, right 50 and x 0 give 0.5.
                float t = (vertex.position.x - left) / width;
                vertex.color = Color.Lerp(leftColor, rightColor, t + Offset);
                vh.SetUIVertex(vertex, i);
            }
        }
        public override void ModifyMesh(VertexHelper vh)
        {
            // When the component is disabled the mesh passes through unchanged.
            if (!IsActive())
            {
                return;
            }
            ModifyVertices(vh);
        }
    }
}
