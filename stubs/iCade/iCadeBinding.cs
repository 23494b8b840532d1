// Stand-in for the iCade plug-in's iCadeBinding (the plug-in is not here): no iCade device is attached, so no button is ever down.
public static class iCadeBinding
{
	static bool s_any_button_down;

	public static void ClearState()
	{
		s_any_button_down = false;
	}

	// Reads the device's buttons; with no device attached none is down.
	public static void updateState()
	{
		s_any_button_down = false;
	}

	public static bool IsDownAnyButton()
	{
		return s_any_button_down;
	}
}
