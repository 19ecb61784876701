using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.UI
{
    /// <summary>
    /// Vertex Colored outline/shadow effect for graphics that also supports transparency.
    /// </summary>
    /// <example>
    /// <code>
	/// Text text = gameObject.AddComponent<Text>();
	/// ColoredBoundaries outline = gameObject.AddComponent<ColoredBoundaries>();
	/// </code>
    /// <code>
	/// Image image = gameObject.AddComponent<Image>();
	/// ColoredBoundaries outline = gameObject.AddComponent<ColoredBoundaries>();
	/// </code>
    /// </example>
    [AddComponentMenu("UI/Effects/ColoredBoundaries")]
    public class ColoredBoundaries : BaseMeshEffect
    {
        [SerializeField]
        private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField]
        private Vector2 m_TopRightDistance = new Vector2 (1f,1f);
        [SerializeField]
        private Vector2 m_BottomLeftDistance = new Vector2(1f, 1f);
        [SerializeField]
        private bool m_UseGraphicAlpha = true;

        protected ColoredBoundaries()
        {}
        /// <summary>
        /// Color for the effect
        /// </summary>
        public Color effectColor
        {
            get
            {
                return m_EffectColor;
            }
            set
            {
                m_EffectColor = value;
                // Marks the vertices dirty so the mesh is rebuilt with the new colour.
                if (graphic != null)
                    graphic.SetVerticesDirty();
            }
        }

        /// <summary>
        /// Should the Graphic's alpha be used?
        /// </summary>
        public bool useGraphicAlpha
        {
            get
            {
                return m_UseGraphicAlpha;
            }
            set
            {
                m_UseGraphicAlpha = value;

                if (graphic != null)
                    graphic.SetVerticesDirty();
            }
        }

        
        /// <summary>
        /// Each pass copies vertex i to the end of the list, then overwrites slot i with a
        /// pushed-out, recoloured version. Vertices at or left of the local origin move left by bx
        /// and others move right by tx, and the same applies vertically. For example, x = -50 with
        /// bx = 1 becomes -51.
        /// </summary>
        void ApplyColoredBoundaries(List<UIVertex> verts, Color32 color, int start, int end, float bx, float by, float tx, float ty)
        {
            UIVertex vt;
            int count = verts.Count;
            for (int i = start; i < end; ++i)
            {
                vt = verts[i];
                verts.Add(vt);

                Vector3 v = vt.position;

                if (v.x <= 0)
                {
                    v.x -= bx;
                }
                else
                {
                    v.x += tx;
                }

                if (v.y <= 0)
                {
                    v.y -= by;
                }
                else
                {
                    v.y += ty;
                }

            

                vt.position = v;
                Color32 newColor = color;
                // Scales the effect alpha by the vertex alpha: 128 * 128 / 255 gives 64.
                if (m_UseGraphicAlpha)
                    newColor.a = (byte)((newColor.a * verts[i].color.a) / 255);
                vt.color = newColor;
                verts[i] = vt;
            }
        }


        public override void ModifyMesh(VertexHelper vh)
        {
            // Nothing to do when disabled or when the graphic produced no vertices.
            if (!IsActive() || vh.currentVertCount == 0)
                return;

            List<UIVertex> verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);

            // end is the starting count, so only the original vertices are processed while the
            // list grows by one per pass. The untouched copies end up last in the stream.
            int neededCpacity = verts.Count * 2;
            // Reserves room up front so the appends in the loop reallocate less often.
            if (verts.Capacity < neededCpacity)
                verts.Capacity = neededCpacity;

            int start = 0;
            int end = verts.Count;
            
            ApplyColoredBoundaries(verts, effectColor, start, end, m_BottomLeftDistance.x, m_BottomLeftDistance.y, m_TopRightDistance.x, m_TopRightDistance.y);
            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
            verts.Clear();
        }
    }
}
