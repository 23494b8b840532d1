// Stand-in for the TextureScale helper script (not in the repo): a real bilinear resize of a Texture2D's pixels.
using UnityEngine;

public static class TextureScale
{
	public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
	{
		int w = tex.width;
		int h = tex.height;
		if (w == 0 || h == 0 || newWidth <= 0 || newHeight <= 0)
		{
			tex.Resize(newWidth, newHeight);
			tex.Apply();
			return;
		}
		Color[] src = tex.GetPixels();
		Color[] dst = new Color[newWidth * newHeight];
		// Each target pixel samples the source at the same relative place, corner to corner.
		float sx = newWidth > 1 ? (float)(w - 1) / (newWidth - 1) : 0f;
		float sy = newHeight > 1 ? (float)(h - 1) / (newHeight - 1) : 0f;
		for (int y = 0; y < newHeight; y++)
		{
			float fy = y * sy;
			int y0 = (int)fy;
			int y1 = y0 + 1 < h ? y0 + 1 : y0;
			float ty = fy - y0;
			for (int x = 0; x < newWidth; x++)
			{
				float fx = x * sx;
				int x0 = (int)fx;
				int x1 = x0 + 1 < w ? x0 + 1 : x0;
				float tx = fx - x0;
				Color bottom = Color.LerpUnclamped(src[y0 * w + x0], src[y0 * w + x1], tx);
				Color top = Color.LerpUnclamped(src[y1 * w + x0], src[y1 * w + x1], tx);
				dst[y * newWidth + x] = Color.LerpUnclamped(bottom, top, ty);
			}
		}
		tex.Resize(newWidth, newHeight);
		tex.SetPixels(dst);
		tex.Apply();
	}
}
