// Stand-in for Unity's UnityEngine.U2D.SpriteAtlas (engine module): a stand-in atlas with no
// packed art. GetSprite gives a blank placeholder Sprite carrying the requested name (one per
// name, reused on later calls).
using System.Collections.Generic;

namespace UnityEngine.U2D
{
	public class SpriteAtlas : Object
	{
		private readonly Dictionary<string, Sprite> m_Sprites = new Dictionary<string, Sprite>();

		public Sprite GetSprite(string name)
		{
			if (name == null)
				return null;
			Sprite sprite;
			if (!m_Sprites.TryGetValue(name, out sprite) || sprite == null)
			{
				sprite = StandInPlaceholderSprite(name);
				m_Sprites[name] = sprite;
			}
			return sprite;
		}

		private static Sprite StandInPlaceholderSprite(string name)
		{
			Sprite sprite = new Sprite();
			sprite.name = name;
			return sprite;
		}
	}
}
