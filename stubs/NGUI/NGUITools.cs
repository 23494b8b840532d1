// Stand-in for NGUI's NGUITools (NGUI is not here): the helper the game calls, SetActive.
using UnityEngine;

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state)
	{
		if (go != null)
			go.SetActive(state);
	}
}
