/*
 * Draws a colored, offset copy of a UI graphic beneath it, with its own color and offset for each
 * quadrant around the graphic's local origin. ModifyMesh pulls the triangle stream and has
 * ApplyColoredBoundaries turn each original vertex into its effect vertex while appending the
 * original. It then rebuilds the mesh from the doubled stream.
 */
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Effects/ColoredFlexibleBoundaries")]
    public class ColoredFlexibleBoundaries : BaseMeshEffect
    {
        [SerializeField]
        private Color m_TopLColor = new Color(0f, 0f, 0f, 0.5f);

        [SerializeField]
        private Color m_TopRColor = new Color(0f, 0f, 0f, 0.5f);

        [SerializeField]
        private Color m_BottomLColor = new Color(0f, 0f, 0f, 0.5f);

        [SerializeField]
        private Color m_BottomRColor = new Color(0f, 0f, 0f, 0.5f);

        [SerializeField]
        private Vector2 m_TopRightOffset = Vector2.one;

        [SerializeField]
        private Vector2 m_TopLeftOffset = Vector2.one;

        [SerializeField]
        private Vector2 m_BottomRightOffset = Vector2.one;

        [SerializeField]
        private Vector2 m_BottomLeftOffset = Vector2.one;

        [SerializeField]
        private bool m_UseGraphicAlpha = true;

        protected ColoredFlexibleBoundaries()
        { }

        /// <summary>
        /// Should the Graphic's alpha be used?
        /// </summary>
        public bool useGraphicAlpha
        {
            get
            {
                return m_UseGraphicAlpha;
            }
            // Marking the vertices dirty makes the graphic rebuild, which runs ModifyMesh again
            // with the new setting.
            set
            {
                m_UseGraphicAlpha = value;

                if (graphic != null)
                    graphic.SetVerticesDirty();
            }
        }


        void ApplyColoredBoundaries(List<UIVertex> verts, int start, int end)
        {
            UIVertex vt;

            Color32 sColor;

            for (int i = start; i < end; ++i)
            {
                vt = verts[i];
                // The unchanged vertex goes to the tail and slot i is overwritten with the effect
                // vertex. The effect triangles keep their place and draw before the originals.
                verts.Add(vt);

                Color32 newColor = verts[i].color;

                Vector3 v = vt.position;
                // Quadrants are tested in this order, so a vertex on an axis takes the first
                // match: (0, 5) is top-left and (0, 0) is bottom-left. Each offset is added as
                // given, so its own sign sets the direction.
                if (v.x <= 0 && v.y <= 0)
                {
                    sColor = m_BottomLColor;

                    v.x += m_BottomLeftOffset.x;
                    v.y += m_BottomLeftOffset.y;
                } else if (v.x <= 0 && v.y >= 0)
                {
                    sColor = m_TopLColor;

                    v.x += m_TopLeftOffset.x;
                    v.y += m_TopLeftOffset.y;
                }else if (v.x >= 0 && v.y <= 0)
                {
                    sColor = m_BottomRColor;

                    v.x += m_BottomRightOffset.x;
                    v.y += m_BottomRightOffset.y;
                }else if (v.x >= 0 && v.y >= 0)
                {
                    sColor = m_TopRColor;

                    v.x += m_TopRightOffset.x;
                    v.y += m_TopRightOffset.y;
                }else
                {
                    // Reached only when a coordinate fails both comparisons, as NaN does.
                    sColor = Color.red;
                    Debug.Log(v.x);
                }
                
                vt.position = v;
                newColor = sColor;
                // Scales the quadrant alpha by the source vertex's alpha using integer byte math.
                // For example, 200 with a source alpha of 128 gives 25600 / 255 = 100.
                if (m_UseGraphicAlpha)
                    newColor.a = (byte)((newColor.a * verts[i].color.a) / 255);

                vt.color = newColor;
                verts[i] = vt;
            }
        }


        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive() || vh.currentVertCount == 0)
                return;

            List<UIVertex> verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);

            // As in ColoredBoundaries, end is the starting count, so only the original vertices
            // are processed while the list grows. The untouched copies end up last.
            int neededCpacity = verts.Count * 2;
            // Reserving twice the count up front keeps the appends in ApplyColoredBoundaries from
            // reallocating.
            if (verts.Capacity < neededCpacity)
                verts.Capacity = neededCpacity;

            int start = 0;
            int end = verts.Count;

            ApplyColoredBoundaries(verts, start, end);
            // The stream is a plain triangle list, so the doubled list still holds a multiple of
            // three vertices and rebuilds as triangles.
            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
            verts.Clear();
        }
    }
}
