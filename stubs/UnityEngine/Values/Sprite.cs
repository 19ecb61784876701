// Stand-in for Unity's UnityEngine.Sprite (engine module): an image asset, a rectangle of a texture; art
// that is not here is a blank placeholder. It is a stand-in written from the game's calls, not the engine's code.
using System;

namespace UnityEngine
{
	public class Sprite : Object
	{
		private Texture2D m_Texture;
		private Rect m_Rect;
		private Vector2 m_Pivot;

		public Texture2D texture { get { return m_Texture; } }
		public Rect rect { get { return m_Rect; } }
		/// <summary>The pivot in pixels from the rectangle's bottom left corner.</summary>
		public Vector2 pivot { get { return m_Pivot; } }

		/// <summary>A sprite showing 'rect' of 'texture'; 'pivot' is given as a fraction of the rectangle (0.5, 0.5 = centre).</summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			if (texture == null) throw new ArgumentNullException("texture");
			Sprite sprite = new Sprite();
			sprite.m_Texture = texture;
			sprite.m_Rect = rect;
			sprite.m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
			return sprite;
		}
	}
}
