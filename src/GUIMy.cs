using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// IMGUI helpers of the legacy screens. An instance (added with AddComponent) lets keys and a
/// gamepad drive the buttons drawn between BeginKeys and EndKeys: up and down move the focus, accept
/// presses the focused button. Each key press counts once per frame, so a press read in one IMGUI
/// pass is not read again in the next.
/// </summary>
[Serializable]
public class GUIMy : MonoBehaviour
{
	[NonSerialized]
	public static bool s_cursor_visible = false;
	[NonSerialized]
	public static Texture s_cursor_texture;

	int m_focus_ix = 0;
	int m_button_cnt = 0;
	int m_keys_frame = -1;
	HashSet<KeyCode> m_used_keys = new HashSet<KeyCode>();

	//---------------------------------------------------------------------
	public virtual void BeginKeys()
	{
		m_button_cnt = 0;
	}

	public virtual void EndKeys()
	{
		if (GetKeyDown(KeyCode.DownArrow))
			m_focus_ix++;
		else if (GetKeyDown(KeyCode.UpArrow))
			m_focus_ix--;
		m_focus_ix = m_button_cnt == 0 ? 0 : Mathf.Clamp(m_focus_ix, 0, m_button_cnt - 1);
	}

	public virtual bool GetKeyDown(KeyCode _key)
	{
		if (m_keys_frame != Time.frameCount)
		{
			m_keys_frame = Time.frameCount;
			m_used_keys.Clear();
		}
		if (m_used_keys.Contains(_key) || !Input.GetKeyDown(_key))
			return false;
		m_used_keys.Add(_key);
		return true;
	}

	public virtual bool GetAcceptKeyDown()
	{
		return GetKeyDown(KeyCode.Return) || GetKeyDown(KeyCode.Space) || GetKeyDown(KeyCode.JoystickButton0);
	}

	public virtual bool GetCancelKeyDown()
	{
		return GetKeyDown(KeyCode.Escape) || GetKeyDown(KeyCode.JoystickButton1);
	}

	/// <summary>
	/// A button in the key order: pressed by a tap, or by accept while it has the focus.
	/// </summary>
	public virtual bool Button(Rect _rect, string _text)
	{
		int ix = m_button_cnt++;
		bool focused = InputMy.s_keys_or_gamepad && ix == m_focus_ix;
		bool pressed = GUI.Button(_rect, _text, focused ? "button_selected" : "button");
		return pressed || (focused && GetAcceptKeyDown());
	}

	public virtual bool ButtonAccept(Rect _rect, string _text)
	{
		return GUI.Button(_rect, _text) || GetAcceptKeyDown();
	}

	public virtual bool ButtonCancel(Rect _rect, string _text)
	{
		return GUI.Button(_rect, _text) || GetCancelKeyDown();
	}

	public virtual bool ButtonCancel(Rect _rect, string _text, string _style)
	{
		return GUI.Button(_rect, _text, _style) || GetCancelKeyDown();
	}

	//---------------------------------------------------------------------
	/// <summary>
	/// A texture from the resources by name.
	/// </summary>
	public static Texture LoadGUITexture(string _name)
	{
		if (string.IsNullOrEmpty(_name))
			return null;
		return Resources.Load(_name, typeof(Texture)) as Texture;
	}

	/// <summary>
	/// An empty box, the frame drawn behind a group of controls.
	/// </summary>
	public static void Rectangle(Rect _rect)
	{
		GUI.Box(_rect, string.Empty);
	}

	public static void BoxColored(Rect _rect, Color _color)
	{
		Color color = GUI.color;
		GUI.color = _color;
		GUI.Box(_rect, string.Empty);
		GUI.color = color;
	}

	/// <summary>
	/// A button in _style, or in "button_selected" while _selected.
	/// </summary>
	public static bool Button(Rect _rect, string _text, string _style, bool _selected)
	{
		return GUI.Button(_rect, _text, _selected ? "button_selected" : _style);
	}

	public static bool ButtonStatic(Rect _rect, string _text, string _style)
	{
		return GUI.Button(_rect, _text, _style);
	}

	public static void Label(Rect _rect, string _text)
	{
		GUI.Label(_rect, _text);
	}

	//---------------------------------------------------------------------
	public static void ShowCursor()
	{
		s_cursor_visible = true;
	}

	public static void HideCursor()
	{
		s_cursor_visible = false;
	}

	/// <summary>
	/// The game draws its own cursor instead (RenderCursor).
	/// </summary>
	public static void HideSystemCursor()
	{
		Screen.showCursor = false;
	}

	public static void RenderCursor()
	{
		if (!s_cursor_visible || !s_cursor_texture)
			return;
		Vector3 pos = Input.mousePosition;
		GUI.DrawTexture(new Rect(pos.x, Screen.height - pos.y, s_cursor_texture.width, s_cursor_texture.height), s_cursor_texture);
	}
}
