// Stand-in for UnityEngine's GUIStyle, GUISkin and GUIContent (IMGUI; the engine is not here): named styles looked up in the skin, called members only.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUIStyle
	{
		public string name = string.Empty;
		public Vector2 contentOffset;

		public GUIStyle()
		{
		}

		public GUIStyle(GUIStyle other)
		{
			if ((object)other == null)
				return;
			name = other.name;
			contentOffset = other.contentOffset;
		}

		// A style named in code is looked up in the current skin, as Unity does.
		public static implicit operator GUIStyle(string str)
		{
			return GUI.skin.GetStyle(str);
		}

		public override string ToString()
		{
			return name;
		}
	}

	public class GUIContent
	{
		public string text = string.Empty;
		public Texture image;

		public GUIContent(string text, Texture image)
		{
			this.text = text ?? string.Empty;
			this.image = image;
		}
	}

	// A skin asset: the built-in styles and the custom ones, found by name (case does not matter).
	public class GUISkin : Object
	{
		public GUIStyle box = new GUIStyle { name = "box" };
		public GUIStyle button = new GUIStyle { name = "button" };
		public GUIStyle label = new GUIStyle { name = "label" };
		public GUIStyle textField = new GUIStyle { name = "textfield" };
		public GUIStyle toggle = new GUIStyle { name = "toggle" };
		public GUIStyle horizontalSlider = new GUIStyle { name = "horizontalslider" };
		public GUIStyle horizontalSliderThumb = new GUIStyle { name = "horizontalsliderthumb" };
		public GUIStyle verticalScrollbar = new GUIStyle { name = "verticalscrollbar" };
		public GUIStyle horizontalScrollbar = new GUIStyle { name = "horizontalscrollbar" };
		public GUIStyle[] customStyles = new GUIStyle[0];

		public GUIStyle FindStyle(string styleName)
		{
			if (styleName == null)
				return null;
			foreach (GUIStyle s in new GUIStyle[] { box, button, label, textField, toggle, horizontalSlider, horizontalSliderThumb, verticalScrollbar, horizontalScrollbar })
				if ((object)s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase))
					return s;
			if (customStyles != null)
				foreach (GUIStyle s in customStyles)
					if ((object)s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase))
						return s;
			return null;
		}

		// The skin's art is not in the repo: a name it lacks gets a plain style of that name (Unity would warn and use an empty style).
		public GUIStyle GetStyle(string styleName)
		{
			return FindStyle(styleName) ?? new GUIStyle { name = styleName ?? string.Empty };
		}
	}
}
