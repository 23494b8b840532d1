// Stand-in for NGUI's NGUIText (NGUI is not here): text measuring and wrapping with a plain fixed-width font
// (a glyph is half the font size wide, a line is the font size high); NGUI's [RRGGBB], [-], [b]... tags print nothing.
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public static class NGUIText
{
	public enum Alignment { Automatic, Center, Right }

	static readonly Regex s_tags = new Regex(@"\[(?:[0-9A-Fa-f]{6}|[0-9A-Fa-f]{8}|-|/?[bisuBISU]|/?sub|/?sup|/?url(?:=[^\]]*)?)\]");

	// The font size of the label being measured; a label sets it before it measures or wraps, as NGUI's labels do.
	internal static int fontSize = 16;

	internal static float glyphWidth
	{
		get { return fontSize * 0.5f; }
	}

	internal static float lineHeight
	{
		get { return fontSize; }
	}

	// Which characters of the text are part of a markup tag.
	static bool[] Hidden(string text)
	{
		bool[] hidden = new bool[text.Length];
		foreach (Match m in s_tags.Matches(text))
			for (int i = m.Index; i < m.Index + m.Length; i++)
				hidden[i] = true;
		return hidden;
	}

	static int VisibleLength(string line)
	{
		bool[] hidden = Hidden(line);
		int n = 0;
		foreach (bool h in hidden)
			if (!h)
				n++;
		return n;
	}

	public static Vector2 CalculatePrintedSize(string text)
	{
		if (string.IsNullOrEmpty(text))
			return Vector2.zero;
		string[] lines = text.Split('\n');
		int longest = 0;
		foreach (string line in lines)
			longest = Mathf.Max(longest, VisibleLength(line));
		return new Vector2(longest * glyphWidth, lines.Length * lineHeight);
	}

	// Breaks the text into lines no wider than width: at the last space that fits (the space becomes the line break),
	// or inside a word longer than a line.
	internal static string WrapText(string text, float width)
	{
		if (string.IsNullOrEmpty(text))
			return text ?? string.Empty;
		string[] lines = text.Split('\n');
		StringBuilder sb = new StringBuilder();
		for (int l = 0; l < lines.Length; l++)
		{
			if (l > 0)
				sb.Append('\n');
			WrapLine(lines[l], width, sb);
		}
		return sb.ToString();
	}

	static void WrapLine(string line, float width, StringBuilder sb)
	{
		char[] c = line.ToCharArray();
		bool[] hidden = Hidden(line);
		HashSet<int> breakBefore = new HashSet<int>();
		int start = 0, lastSpace = -1;
		float w = 0f;
		for (int i = 0; i < c.Length; i++)
		{
			if (hidden[i])
				continue;
			if (c[i] == ' ')
				lastSpace = i;
			w += glyphWidth;
			if (w <= width || i == start)
				continue;
			if (lastSpace >= start)
			{
				c[lastSpace] = '\n';
				start = lastSpace + 1;
				lastSpace = -1;
				w = 0f;
				for (int j = start; j <= i; j++)
					if (!hidden[j])
						w += glyphWidth;
			}
			else
			{
				breakBefore.Add(i);
				start = i;
				w = glyphWidth;
			}
		}
		for (int i = 0; i < c.Length; i++)
		{
			if (breakBefore.Contains(i))
				sb.Append('\n');
			sb.Append(c[i]);
		}
	}
}
