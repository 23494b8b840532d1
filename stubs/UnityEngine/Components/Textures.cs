// Stand-in for UnityEngine's Texture, Texture2D and RenderTexture (the engine is not here): sizes, settings and a real pixel buffer; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, PVRTC_RGB2 = 30, PVRTC_RGBA2 = 31, PVRTC_RGB4 = 32, PVRTC_RGBA4 = 33, ETC_RGB4 = 34 }

	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, DefaultHDR = 9, RFloat = 14, RGFloat = 13, RHalf = 15 }

	public class Texture : Object
	{
		internal int m_width, m_height;
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
		public int anisoLevel = 1;
		public float mipMapBias;

		public virtual int width
		{
			get { return m_width; }
			set { m_width = value; }
		}

		public virtual int height
		{
			get { return m_height; }
			set { m_height = value; }
		}

		public Vector2 texelSize
		{
			get { return new Vector2(m_width == 0 ? 0f : 1f / m_width, m_height == 0 ? 0f : 1f / m_height); }
		}
	}

	public sealed class Texture2D : Texture
	{
		Color[] m_pixels;
		object m_pixels_owner;
		TextureFormat m_format;
		bool m_mipmap;
		byte[] m_image;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_width = Math.Max(0, width);
			m_height = Math.Max(0, height);
			m_format = format;
			m_mipmap = mipmap;
			m_pixels = new Color[m_width * m_height];
			m_pixels_owner = this;
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height, format, mipmap)
		{
		}

		// A copy made by Instantiate shares the buffer until it first touches it.
		Color[] P
		{
			get
			{
				if (!ReferenceEquals(m_pixels_owner, this))
				{
					m_pixels = (Color[])m_pixels.Clone();
					m_pixels_owner = this;
				}
				return m_pixels;
			}
		}

		public TextureFormat format { get { return m_format; } }

		public int mipmapCount
		{
			get
			{
				if (!m_mipmap)
					return 1;
				int n = 1;
				for (int s = Math.Max(m_width, m_height); s > 1; s /= 2)
					n++;
				return n;
			}
		}

		public override int width
		{
			get { return m_width; }
			set { throw new InvalidOperationException("Texture2D.width can not be set; use Resize"); }
		}

		public override int height
		{
			get { return m_height; }
			set { throw new InvalidOperationException("Texture2D.height can not be set; use Resize"); }
		}

		int Index(int x, int y)
		{
			if (wrapMode == TextureWrapMode.Repeat)
			{
				x = ((x % m_width) + m_width) % m_width;
				y = ((y % m_height) + m_height) % m_height;
			}
			else
			{
				x = Mathf.Clamp(x, 0, m_width - 1);
				y = Mathf.Clamp(y, 0, m_height - 1);
			}
			return y * m_width + x;
		}

		public Color GetPixel(int x, int y)
		{
			if (m_width == 0 || m_height == 0)
				return Color.clear;
			return P[Index(x, y)];
		}

		public Color GetPixelBilinear(float u, float v)
		{
			if (m_width == 0 || m_height == 0)
				return Color.clear;
			float fx = u * m_width - 0.5f, fy = v * m_height - 0.5f;
			int x0 = Mathf.FloorToInt(fx), y0 = Mathf.FloorToInt(fy);
			float tx = fx - x0, ty = fy - y0;
			Color a = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), tx);
			Color b = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), tx);
			return Color.Lerp(a, b, ty);
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= m_width || y >= m_height)
				return;
			P[y * m_width + x] = color;
		}

		public Color[] GetPixels()
		{
			return (Color[])P.Clone();
		}

		public Color[] GetPixels(int miplevel)
		{
			return GetPixels();
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > m_width || y + blockHeight > m_height)
				throw new ArgumentException("Texture rectangle is out of bounds");
			Color[] res = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				Array.Copy(P, (y + j) * m_width + x, res, j * blockWidth, blockWidth);
			return res;
		}

		public void SetPixels(Color[] colors)
		{
			SetPixels(0, 0, m_width, m_height, colors);
		}

		public void SetPixels(Color[] colors, int miplevel)
		{
			SetPixels(colors);
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			if (colors == null || colors.Length < blockWidth * blockHeight)
				throw new ArgumentException("Array size must be at least width*height");
			if (x < 0 || y < 0 || x + blockWidth > m_width || y + blockHeight > m_height)
				throw new ArgumentException("Texture rectangle is out of bounds");
			for (int j = 0; j < blockHeight; j++)
				Array.Copy(colors, j * blockWidth, P, (y + j) * m_width + x, blockWidth);
		}

		public Color32[] GetPixels32()
		{
			return Array.ConvertAll(P, c => (Color32)c);
		}

		public void SetPixels32(Color32[] colors)
		{
			SetPixels(Array.ConvertAll(colors, c => (Color)c));
		}

		public void Apply()
		{
		}

		public void Apply(bool updateMipmaps)
		{
		}

		public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
		{
		}

		public bool Resize(int width, int height)
		{
			m_width = Math.Max(0, width);
			m_height = Math.Max(0, height);
			m_pixels = new Color[m_width * m_height];
			m_pixels_owner = this;
			return true;
		}

		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
		{
			m_format = format;
			m_mipmap = hasMipMap;
			return Resize(width, height);
		}

		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
		}

		// Image files are not decoded: the bytes are kept. Bytes made by EncodeToPNG/EncodeToJPG are read back into pixels.
		public bool LoadImage(byte[] data)
		{
			m_image = data;
			if (data == null || data.Length < 12 || data[0] != 'T' || data[1] != 'E' || data[2] != 'X' || data[3] != '1')
				return data != null && data.Length > 0;
			int w = BitConverter.ToInt32(data, 4), h = BitConverter.ToInt32(data, 8);
			if (w < 0 || h < 0 || data.Length < 12 + w * h * 4)
				return true;
			Resize(w, h);
			for (int i = 0; i < w * h; i++)
				m_pixels[i] = new Color32(data[12 + i * 4], data[13 + i * 4], data[14 + i * 4], data[15 + i * 4]);
			return true;
		}

		// A plain encoding of the pixels ("TEX1", width, height, RGBA bytes), not a PNG file.
		public byte[] EncodeToPNG()
		{
			byte[] res = new byte[12 + m_width * m_height * 4];
			res[0] = (byte)'T'; res[1] = (byte)'E'; res[2] = (byte)'X'; res[3] = (byte)'1';
			BitConverter.GetBytes(m_width).CopyTo(res, 4);
			BitConverter.GetBytes(m_height).CopyTo(res, 8);
			Color[] p = P;
			for (int i = 0; i < p.Length; i++)
			{
				Color32 c = p[i];
				res[12 + i * 4] = c.r;
				res[13 + i * 4] = c.g;
				res[14 + i * 4] = c.b;
				res[15 + i * 4] = c.a;
			}
			return res;
		}

		public byte[] EncodeToJPG()
		{
			return EncodeToPNG();
		}

		public byte[] EncodeToJPG(int quality)
		{
			return EncodeToPNG();
		}

		internal byte[] imageBytes { get { return m_image; } }
	}

	public sealed class RenderTexture : Texture
	{
		static readonly List<RenderTexture> s_free = new List<RenderTexture>();
		public static RenderTexture active;
		public int depth;
		public RenderTextureFormat format;
		public bool isPowerOfTwo;
		public bool useMipMap;
		public int antiAliasing = 1;
		bool m_created;

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default)
		{
		}

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			m_width = width;
			m_height = height;
			this.depth = depth;
			this.format = format;
		}

		public bool Create()
		{
			m_created = true;
			return true;
		}

		public void Release()
		{
			m_created = false;
		}

		public bool IsCreated()
		{
			return m_created;
		}

		public void DiscardContents()
		{
		}

		public void MarkRestoreExpected()
		{
		}

		public static RenderTexture GetTemporary(int width, int height)
		{
			return GetTemporary(width, height, 0, RenderTextureFormat.Default);
		}

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
		{
			return GetTemporary(width, height, depthBuffer, RenderTextureFormat.Default);
		}

		// A released texture of the same size and format is reused, as the engine's pool does.
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
		{
			foreach (RenderTexture rt in s_free)
				if (rt.m_width == width && rt.m_height == height && rt.depth == depthBuffer && rt.format == format && !IsNull(rt))
				{
					s_free.Remove(rt);
					return rt;
				}
			RenderTexture res = new RenderTexture(width, height, depthBuffer, format);
			res.Create();
			return res;
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
			if (!IsNull(temp) && !s_free.Contains(temp))
				s_free.Add(temp);
		}
	}
}
