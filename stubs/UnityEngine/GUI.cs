// Stand-in for UnityEngine's GUI (IMGUI; the engine is not here): controls react to the device's tap and record what they draw, called members only.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
	public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }

	public partial class GUI
	{
		// A group or scroll view: what is inside is shifted by offset and clipped to rect (GUI coordinates before the matrix).
		struct Clip
		{
			public Vector2 offset;
			public Rect rect;
		}

		static readonly Stack<Clip> s_clips = new Stack<Clip>();
		static GUISkin s_skin;
		static GUISkin s_default_skin;
		static List<string> s_frame = new List<string>();
		static int s_label_line = -1;
		static string s_label_text;
		static Rect s_label_rect;

		public static Color color = Color.white;
		public static Color contentColor = Color.white;
		public static bool enabled = true;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		// Text the device typed: the first text field drawn in the frame takes it; it does not outlive the frame.
		public static string s_typed_text;

		// What the previous complete frame drew, one line a control: kind, "text", [x,y,w,h] on the screen, state.
		public static List<string> s_last_frame = new List<string>();

		public static GUISkin skin
		{
			get
			{
				if ((object)s_skin != null && s_skin)
					return s_skin;
				if ((object)s_default_skin == null)
					s_default_skin = new GUISkin();
				return s_default_skin;
			}
			set { s_skin = value; }
		}

		internal static void BeginFrame()
		{
			s_frame = new List<string>();
			s_label_line = -1;
			s_clips.Clear();
			s_skin = null;
			color = Color.white;
			contentColor = Color.white;
			enabled = true;
			matrix = Matrix4x4.identity;
			// Event.current is only ever a repaint event here; Unity also delivers layout and
			// input events, each running the GUI code again.
			Event.current = new Event { type = EventType.Repaint };
		}

		internal static void EndFrame()
		{
			s_last_frame = s_frame;
			s_clips.Clear();
			s_typed_text = null;
			Event.current = null;
		}

		// ---- coordinates, taps and the record ----

		// The rect in GUI coordinates: shifted by the groups and scroll views it is in.
		static Rect Place(Rect r)
		{
			if (s_clips.Count == 0)
				return r;
			Vector2 o = s_clips.Peek().offset;
			return new Rect(r.x + o.x, r.y + o.y, r.width, r.height);
		}

		// The rect on the screen: its corners through GUI.matrix.
		static Rect ToScreen(Rect g)
		{
			float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
			for (int i = 0; i < 4; i++)
			{
				Vector3 p = matrix.MultiplyPoint3x4(new Vector3(i % 2 == 0 ? g.xMin : g.xMax, i < 2 ? g.yMin : g.yMax, 0f));
				x0 = Math.Min(x0, p.x);
				y0 = Math.Min(y0, p.y);
				x1 = Math.Max(x1, p.x);
				y1 = Math.Max(y1, p.y);
			}
			return Rect.MinMaxRect(x0, y0, x1, y1);
		}

		static bool Visible(Rect g)
		{
			return s_clips.Count == 0 || s_clips.Peek().rect.Overlaps(g);
		}

		// Whether the pending tap falls in the placed rect g (and inside the clip); a hit consumes the tap.
		static bool Hit(Rect g, out Vector2 point)
		{
			point = Vector2.zero;
			if (!enabled || !Input.s_gui_tap.HasValue)
				return false;
			Vector2 tap = Input.s_gui_tap.Value;
			point = matrix.inverse.MultiplyPoint3x4(new Vector3(tap.x, tap.y, 0f));
			if (!g.Contains(point) || (s_clips.Count > 0 && !s_clips.Peek().rect.Contains(point)))
				return false;
			// A control fires the moment a tap lands in it, and the first control hit-tested there
			// takes the tap; Unity's controls react to a press and release on the same control.
			Input.s_gui_tap = null;
			return true;
		}

		static bool Hit(Rect g)
		{
			Vector2 p;
			return Hit(g, out p);
		}

		static void Record(string kind, string text, Rect g, string state)
		{
			if (!Visible(g))
				return;
			Rect s = ToScreen(g);
			StringBuilder sb = new StringBuilder(kind);
			if (text != null)
				sb.Append(" \"").Append(text.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\"", "\\\"")).Append('"');
			sb.Append(" [").Append(Mathf.RoundToInt(s.x)).Append(',').Append(Mathf.RoundToInt(s.y)).Append(',')
				.Append(Mathf.RoundToInt(s.width)).Append(',').Append(Mathf.RoundToInt(s.height)).Append(']');
			if (state != null)
				sb.Append(' ').Append(state);
			if (!enabled && kind != "Label" && kind != "Box" && kind != "Texture")
				sb.Append(" disabled");
			// Shadow and outline passes draw the same label again a pixel or two away: one line is kept, the last (the text itself).
			bool label = kind == "Label";
			if (label && s_label_line == s_frame.Count - 1 && s_label_line >= 0 && s_label_text == text
				&& Math.Abs(s_label_rect.x - s.x) <= 2.5f && Math.Abs(s_label_rect.y - s.y) <= 2.5f
				&& Math.Abs(s_label_rect.width - s.width) < 0.5f && Math.Abs(s_label_rect.height - s.height) < 0.5f)
				s_frame[s_label_line] = sb.ToString();
			else
				s_frame.Add(sb.ToString());
			s_label_line = label ? s_frame.Count - 1 : -1;
			s_label_text = text;
			s_label_rect = s;
		}

		static string TextOf(GUIContent content)
		{
			if ((object)content == null)
				return string.Empty;
			if (string.IsNullOrEmpty(content.text) && (object)content.image != null)
				return content.image.name;
			return content.text ?? string.Empty;
		}

		static string Number(float f)
		{
			return f.ToString("0.###", CultureInfo.InvariantCulture);
		}

		// ---- controls ----

		public static void Label(Rect position, string text)
		{
			Record("Label", text ?? string.Empty, Place(position), null);
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			// The style is ignored here, so nothing about the look is drawn or recorded; in Unity
			// it sets the font, colors and padding of the text.
			Label(position, text);
		}

		public static void Box(Rect position, string text)
		{
			Record("Box", text ?? string.Empty, Place(position), null);
		}

		public static void Box(Rect position, string text, GUIStyle style)
		{
			Box(position, text);
		}

		static bool DoButton(Rect position, string text)
		{
			Rect g = Place(position);
			bool hit = Hit(g);
			Record("Button", text, g, null);
			return hit;
		}

		public static bool Button(Rect position, string text)
		{
			return DoButton(position, text ?? string.Empty);
		}

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			// The style is ignored here, as for labels; in Unity it decides how the button looks.
			return DoButton(position, text ?? string.Empty);
		}

		public static bool Button(Rect position, GUIContent content)
		{
			return DoButton(position, TextOf(content));
		}

		public static bool Button(Rect position, GUIContent content, GUIStyle style)
		{
			return DoButton(position, TextOf(content));
		}

		public static bool Button(Rect position, Texture image, GUIStyle style)
		{
			return DoButton(position, (object)image != null ? image.name : string.Empty);
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			DrawTexture(position, image, ScaleMode.StretchToFill, true);
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
		{
			DrawTexture(position, image, scaleMode, true);
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend)
		{
			if ((object)image == null)
				return;
			// Scale mode and alpha blending are ignored and only the texture's name and rect are
			// recorded; Unity fits the image into the rect by scaleMode.
			Record("Texture", image.name, Place(position), null);
		}

		public static bool Toggle(Rect position, bool value, string text)
		{
			Rect g = Place(position);
			if (Hit(g))
				value = !value;
			Record("Toggle", text ?? string.Empty, g, value ? "on" : "off");
			return value;
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			Rect g = Place(position);
			Vector2 p;
			if (Hit(g, out p) && g.width > 0f)
				value = leftValue + (rightValue - leftValue) * Mathf.Clamp01((p.x - g.x) / g.width);
			Record("HorizontalSlider", null, g, Number(value) + " (" + Number(leftValue) + ".." + Number(rightValue) + ")");
			return value;
		}

		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount, GUIStyle style)
		{
			int n = texts == null ? 0 : texts.Length;
			if (n == 0)
				return selected;
			xCount = Math.Max(1, xCount);
			int rows = (n + xCount - 1) / xCount;
			Rect g = Place(position);
			float w = g.width / xCount, h = g.height / rows;
			Rect[] cells = new Rect[n];
			for (int i = 0; i < n; i++)
				cells[i] = new Rect(g.x + (i % xCount) * w, g.y + (i / xCount) * h, w, h);
			for (int i = 0; i < n; i++)
				if (Hit(cells[i]))
				{
					selected = i;
					break;
				}
			for (int i = 0; i < n; i++)
				Record("SelectionGrid", texts[i] ?? string.Empty, cells[i], i == selected ? "selected" : null);
			return selected;
		}

		public static string TextField(Rect position, string text, int maxLength)
		{
			if (s_typed_text != null)
			{
				// Typed text replaces the whole field at once; Unity edits the focused field key
				// by key.
				text = s_typed_text;
				s_typed_text = null;
			}
			text = text ?? string.Empty;
			if (maxLength >= 0 && text.Length > maxLength)
				text = text.Substring(0, maxLength);
			Record("TextField", text, Place(position), null);
			return text;
		}

		// ---- scroll views ----

		static Vector2 DoBeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			Rect g = Place(position);
			scrollPosition.x = Mathf.Clamp(scrollPosition.x, 0f, Math.Max(0f, viewRect.width - position.width));
			scrollPosition.y = Mathf.Clamp(scrollPosition.y, 0f, Math.Max(0f, viewRect.height - position.height));
			Rect clip = g;
			if (s_clips.Count > 0)
			{
				Rect outer = s_clips.Peek().rect;
				clip = Rect.MinMaxRect(Math.Max(g.xMin, outer.xMin), Math.Max(g.yMin, outer.yMin), Math.Min(g.xMax, outer.xMax), Math.Min(g.yMax, outer.yMax));
				if (clip.width < 0f || clip.height < 0f)
					clip = new Rect(clip.x, clip.y, 0f, 0f);
			}
			s_clips.Push(new Clip { offset = new Vector2(g.x - scrollPosition.x, g.y - scrollPosition.y), rect = clip });
			return scrollPosition;
		}

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			return DoBeginScrollView(position, scrollPosition, viewRect);
		}

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar)
		{
			// The scrollbar styles are ignored and no scrollbars are drawn or dragged, so the
			// position changes only by clamping; Unity draws both bars and lets them move the
			// view.
			return DoBeginScrollView(position, scrollPosition, viewRect);
		}

		public static void EndScrollView()
		{
			if (s_clips.Count > 0)
				s_clips.Pop();
		}
	}
}
