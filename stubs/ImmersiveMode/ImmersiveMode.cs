// Stand-in for the Android immersive-mode plug-in (the plug-in is not here): there is no Android activity whose system bars could be hidden.
public static class ImmersiveMode
{
	public static void AddCurrentActivity()
	{
	}
}
