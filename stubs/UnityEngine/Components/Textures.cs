// Stand-in for UnityEngine's Texture, Texture2D and RenderTexture (the engine is not here): sizes, settings and a real pixel buffer; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat { RGBA32 = 4 }

	public enum FilterMode { Bilinear = 1 }

	public enum RenderTextureFormat { ARGB32 = 0, ARGBHalf = 2, Default = 7 }

	public class Texture : Object
	{
		internal int m_width, m_height;
		public FilterMode filterMode = FilterMode.Bilinear;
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
	}

	public sealed class Texture2D : Texture
	{
		Color[] m_pixels;
		object m_pixels_owner;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_width = Math.Max(0, width);
			m_height = Math.Max(0, height);
			m_pixels = new Color[m_width * m_height];
			m_pixels_owner = this;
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

		public Color[] GetPixels()
		{
			return (Color[])P.Clone();
		}

		public void SetPixels(Color[] colors)
		{
			SetPixels(0, 0, m_width, m_height, colors);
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

		/// <summary>
		/// Unlike Unity, where Apply uploads the changed pixels to the graphics card, this does
		/// nothing; GetPixels already sees every SetPixels write.
		/// </summary>
		public void Apply()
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

		// Image files are not decoded. Bytes made by EncodeToPNG/EncodeToJPG are read back into pixels.
		public bool LoadImage(byte[] data)
		{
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

		/// <summary>
		/// Unlike Unity, which encodes a JPEG image, this gives the same bytes as EncodeToPNG.
		/// </summary>
		public byte[] EncodeToJPG()
		{
			return EncodeToPNG();
		}
	}

	public sealed class RenderTexture : Texture
	{
		static readonly List<RenderTexture> s_free = new List<RenderTexture>();
		public int depth;
		public RenderTextureFormat format;
		public bool isPowerOfTwo;
		public bool useMipMap;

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

		/// <summary>
		/// Returns true without making any graphics surface, while Unity creates the texture on the
		/// graphics device and can fail.
		/// </summary>
		public bool Create()
		{
			return true;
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
