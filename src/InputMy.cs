using UnityEngine;
using System;

/// <summary>
/// Keyboard and gamepad input of the game: the controller found, the special weapon keys, and a
/// clear that makes keys still down from before a pause or a level load not count.
/// </summary>
[Serializable]
public class InputMy
{
	[NonSerialized]
	public static ControllerType s_controller_type = ControllerType.CT_NONE;
	/// <summary>
	/// True when keys or a gamepad drive the game instead of touch.
	/// </summary>
	[NonSerialized]
	public static bool s_keys_or_gamepad = false;
	[NonSerialized]
	public static bool s_controller_confirmed = false;

	[NonSerialized]
	static int s_cleared_frame = -1;
	[NonSerialized]
	static eWeaponSlotInput s_tapped_slot = eWeaponSlotInput.WSI_NONE;
	[NonSerialized]
	static int s_tapped_frame = -1;

	/// <summary>
	/// Key presses of the current frame are dropped.
	/// </summary>
	public static void ClearState()
	{
		s_cleared_frame = Time.frameCount;
	}

	/// <summary>
	/// Names the connected gamepad's type from the first joystick name; none leaves CT_NONE.
	/// </summary>
	public static void DetectJoysticks()
	{
		s_controller_type = ControllerType.CT_NONE;
		string[] names = Input.GetJoystickNames();
		for (int i = 0; i < names.Length; i++)
		{
			if (string.IsNullOrEmpty(names[i]))
				continue;
			string name = names[i].ToLower();
			if (name.IndexOf("xbox") != -1)
				s_controller_type = ControllerType.CT_XBOX360;
			else if (name.IndexOf("ps3") != -1 || name.IndexOf("playstation") != -1)
				s_controller_type = ControllerType.CT_PS3;
			else if (name.IndexOf("moga") != -1)
				s_controller_type = ControllerType.CT_MOGA;
			else
				s_controller_type = ControllerType.CT_GENERIC;
			s_keys_or_gamepad = true;
			break;
		}
	}

	/// <summary>
	/// The controls type as analytics names it, e.g. "Controls_" + this.
	/// </summary>
	public static string GetControllsName(object _controlls_type)
	{
		string name = _controlls_type == null ? "None" : _controlls_type.ToString();
		return s_controller_type != ControllerType.CT_NONE ? name + "_" + s_controller_type : name;
	}

	/// <summary>
	/// A tap on a weapon slot of the HUD: the slot's key counts as pressed in the next frame.
	/// </summary>
	public static void TapSpecialWeaponSlot(eWeaponSlotInput _slot)
	{
		s_tapped_slot = _slot;
		s_tapped_frame = Time.frameCount + 1;
	}

	/// <summary>
	/// Keys 1-4, gamepad buttons 2-5 or a tap on the HUD's slot fire the special weapon slots:
	/// time warp, rockets, the main weapon switch, shield.
	/// </summary>
	public static bool GetSpecialWeaponKey(eWeaponSlotInput _slot)
	{
		if (s_cleared_frame == Time.frameCount || _slot == eWeaponSlotInput.WSI_NONE)
			return false;
		int ix = (int)_slot;
		if (ix < 0 || ix > 3)
			return false;
		return Input.GetKeyDown(KeyCode.Alpha1 + ix) || Input.GetKeyDown(KeyCode.JoystickButton2 + ix) || (_slot == s_tapped_slot && Time.frameCount == s_tapped_frame);
	}
}
