// Stand-in for Unity's UnityEngine.Gradient (engine module): colour and alpha keys blended linearly by Evaluate.
// It is a stand-in written from the game's calls, not the engine's code.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct GradientColorKey
	{
		public Color color;
		public float time;

		public GradientColorKey(Color col, float time) { this.color = col; this.time = time; }
	}

	[Serializable]
	public struct GradientAlphaKey
	{
		public float alpha;
		public float time;

		public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
	}

	[Serializable]
	public class Gradient
	{
		// A new gradient goes from opaque white to opaque white.
		private GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
		private GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

		public GradientColorKey[] colorKeys
		{
			get { return (GradientColorKey[])m_ColorKeys.Clone(); }
			set { m_ColorKeys = Sorted(value ?? new GradientColorKey[0]); }
		}

		public GradientAlphaKey[] alphaKeys
		{
			get { return (GradientAlphaKey[])m_AlphaKeys.Clone(); }
			set { m_AlphaKeys = Sorted(value ?? new GradientAlphaKey[0]); }
		}

		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
		{
			this.colorKeys = colorKeys;
			this.alphaKeys = alphaKeys;
		}

		/// <summary>The colour at 'time' (0..1): colour and alpha each blended between their neighbouring keys.</summary>
		public Color Evaluate(float time)
		{
			Color c = Color.white;
			GradientColorKey[] ck = m_ColorKeys;
			if (ck.Length > 0)
			{
				if (time <= ck[0].time) c = ck[0].color;
				else if (time >= ck[ck.Length - 1].time) c = ck[ck.Length - 1].color;
				else
				{
					int i = 1;
					while (ck[i].time < time) i++;
					float span = ck[i].time - ck[i - 1].time;
					c = Color.Lerp(ck[i - 1].color, ck[i].color, span > 0f ? (time - ck[i - 1].time) / span : 1f);
				}
			}
			float a = 1f;
			GradientAlphaKey[] ak = m_AlphaKeys;
			if (ak.Length > 0)
			{
				if (time <= ak[0].time) a = ak[0].alpha;
				else if (time >= ak[ak.Length - 1].time) a = ak[ak.Length - 1].alpha;
				else
				{
					int i = 1;
					while (ak[i].time < time) i++;
					float span = ak[i].time - ak[i - 1].time;
					a = Mathf.Lerp(ak[i - 1].alpha, ak[i].alpha, span > 0f ? (time - ak[i - 1].time) / span : 1f);
				}
			}
			c.a = a;
			return c;
		}

		private static GradientColorKey[] Sorted(GradientColorKey[] keys)
		{
			GradientColorKey[] copy = (GradientColorKey[])keys.Clone();
			Array.Sort(copy, (x, y) => x.time.CompareTo(y.time));
			return copy;
		}

		private static GradientAlphaKey[] Sorted(GradientAlphaKey[] keys)
		{
			GradientAlphaKey[] copy = (GradientAlphaKey[])keys.Clone();
			Array.Sort(copy, (x, y) => x.time.CompareTo(y.time));
			return copy;
		}
	}
}
