// Stand-in for NGUI's UICamera (NGUI is not here): the UI's event state, and the device's part of a click or of typing:
// Click(go) does what a tap on an NGUI object does (OnClick sent to its scripts: UIButton runs onClick, UIToggle toggles...),
// Type(go, text) fills a UIInput and submits it. UnBlinkSelectedButton is this project's addition to its NGUI: ending the
// blink that marks the selected button.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public const int noTouch = -100;

	public static UICamera current;
	public static int currentTouchID = noTouch;
	static GameObject s_selected;

	public static GameObject selectedObject
	{
		get { return s_selected; }
		set
		{
			s_selected = value;
		}
	}

	public static void UnBlinkSelectedButton()
	{
	}

	// A tap on go: nothing when it is inactive or has a disabled UIButton; else true, after its scripts got OnClick.
	public static bool Click(GameObject go)
	{
		if (go == null || !go.activeInHierarchy)
			return false;
		foreach (UIButton b in go.GetComponents<UIButton>())
			if (!b.isEnabled)
				return false;
		UICamera prevCam = current;
		int prevTouch = currentTouchID;
		current = FindObjectOfType<UICamera>();
		currentTouchID = -1;
		selectedObject = go;
		try
		{
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
		finally
		{
			current = prevCam;
			currentTouchID = prevTouch;
		}
		return true;
	}

	// Typing text into the UIInput on go, then Enter: false when go is inactive or has no UIInput.
	public static bool Type(GameObject go, string text)
	{
		if (go == null || !go.activeInHierarchy)
			return false;
		UIInput input = go.GetComponent<UIInput>();
		if (input == null)
			return false;
		selectedObject = go;
		input.value = text;
		input.Submit();
		return true;
	}
}
