// Stand-in for Unity's UnityEngine.Texture, Texture2D, RenderTexture and Graphics (engine module): textures keep
// their size, settings and (for Texture2D) an array of pixels that the Get/SetPixel calls really read and write.
// Image files are not decoded: LoadImage reads the size from a PNG or JPEG header and leaves the pixels blank.
// Nothing is drawn. It is a stand-in written from the game's calls, not the engine's code.
using System;

namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0,
		RGB565 = 4
	}

	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1
	}

	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
		Trilinear = 2
	}

	public class Texture : Object
	{
		protected int m_Width;
		protected int m_Height;

		public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
		public FilterMode filterMode = FilterMode.Bilinear;

		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
	}

	public class Texture2D : Texture
	{
		private Color[] m_Pixels;
		private TextureFormat m_Format;
		private static Texture2D s_White;

		// For placeholders made by the engine stand-in (Resources.Load of a texture).
		private Texture2D() : this(2, 2) { }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			m_Width = Math.Max(0, width);
			m_Height = Math.Max(0, height);
			m_Format = textureFormat;
			m_Pixels = new Color[m_Width * m_Height];
		}

		public TextureFormat format { get { return m_Format; } }

		/// <summary>A shared 4x4 opaque white texture.</summary>
		public static Texture2D whiteTexture
		{
			get
			{
				if (s_White == null)
				{
					s_White = new Texture2D(4, 4);
					s_White.name = "UnityWhite";
					for (int i = 0; i < s_White.m_Pixels.Length; i++) s_White.m_Pixels[i] = Color.white;
				}
				return s_White;
			}
		}

		// Pixels are stored row by row from the bottom row up, as Unity numbers them.
		public Color GetPixel(int x, int y)
		{
			if (m_Width == 0 || m_Height == 0) return Color.clear;
			x = Wrap(x, m_Width);
			y = Wrap(y, m_Height);
			return m_Pixels[y * m_Width + x];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
			m_Pixels[y * m_Width + x] = color;
		}

		public Color[] GetPixels() { return (Color[])m_Pixels.Clone(); }

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) block[j * blockWidth + i] = GetPixel(x + i, y + j);
			return block;
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
		}

		public void SetPixels(Color[] colors)
		{
			if (colors == null) throw new ArgumentNullException("colors");
			if (colors.Length < m_Pixels.Length) throw new ArgumentException("Array size must be at least width*height");
			Array.Copy(colors, m_Pixels, m_Pixels.Length);
		}

		public void SetPixels32(Color32[] colors)
		{
			if (colors == null) throw new ArgumentNullException("colors");
			if (colors.Length < m_Pixels.Length) throw new ArgumentException("Array size must be at least width*height");
			for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = colors[i];
		}

		/// <summary>The colour at (u, v), each 0..1 across the texture, blended from the four nearest pixels.</summary>
		public Color GetPixelBilinear(float u, float v)
		{
			if (m_Width == 0 || m_Height == 0) return Color.clear;
			float fx = u * m_Width - 0.5f;
			float fy = v * m_Height - 0.5f;
			int x0 = (int)Math.Floor(fx), y0 = (int)Math.Floor(fy);
			float tx = fx - x0, ty = fy - y0;
			Color c00 = GetPixel(x0, y0), c10 = GetPixel(x0 + 1, y0);
			Color c01 = GetPixel(x0, y0 + 1), c11 = GetPixel(x0 + 1, y0 + 1);
			return Color.Lerp(Color.Lerp(c00, c10, tx), Color.Lerp(c01, c11, tx), ty);
		}

		// Uploading to the graphics card is not done; the pixels stay as set.
		public void Apply() { }

		/// <summary>Takes the size of a PNG or JPEG image; the pixels become blank (opaque white). False when the data is not such an image.</summary>
		public bool LoadImage(byte[] data)
		{
			int w, h;
			if (!ReadImageSize(data, out w, out h)) return false;
			m_Width = w;
			m_Height = h;
			m_Format = TextureFormat.RGBA32;
			m_Pixels = new Color[w * h];
			for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = Color.white;
			return true;
		}

		private int Wrap(int i, int size)
		{
			if (wrapMode == TextureWrapMode.Clamp) return i < 0 ? 0 : (i >= size ? size - 1 : i);
			i %= size;
			return i < 0 ? i + size : i;
		}

		internal static bool ReadImageSize(byte[] data, out int width, out int height)
		{
			width = height = 0;
			if (data == null || data.Length < 24) return false;
			// PNG: signature, then the IHDR chunk holding big-endian width and height.
			if (data[0] == 0x89 && data[1] == 0x50 && data[2] == 0x4E && data[3] == 0x47)
			{
				width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
				return width > 0 && height > 0;
			}
			// JPEG: walk the segments to the first start-of-frame marker.
			if (data[0] == 0xFF && data[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < data.Length)
				{
					if (data[i] != 0xFF) return false;
					int marker = data[i + 1];
					int len = (data[i + 2] << 8) | data[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						height = (data[i + 5] << 8) | data[i + 6];
						width = (data[i + 7] << 8) | data[i + 8];
						return width > 0 && height > 0;
					}
					i += 2 + len;
				}
			}
			return false;
		}
	}

	public class RenderTexture : Texture
	{
		public int depth;
		public RenderTextureFormat format;
		public bool isPowerOfTwo;

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			m_Width = width;
			m_Height = height;
			this.depth = depth;
			this.format = format;
		}
	}

	public static class Graphics
	{
		// Drawing is not done: the copy through a material is accepted and ignored.
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}
}
