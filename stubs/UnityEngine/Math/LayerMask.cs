// Stand-in for UnityEngine's LayerMask (the engine is not here): a bit mask plus the layer name table, called members only.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct LayerMask
	{
		// Unity's builtin layers 0..7; the user layers 8..31 have no name.
		static readonly string[] s_names = CreateNames();

		static string[] CreateNames()
		{
			string[] names = new string[32];
			for (int i = 0; i < 32; i++) names[i] = "";
			names[0] = "Default";
			names[1] = "TransparentFX";
			names[2] = "Ignore Raycast";
			names[4] = "Water";
			names[5] = "UI";
			return names;
		}

		int m_Mask;

		public int value
		{
			get { return m_Mask; }
			set { m_Mask = value; }
		}

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal)
		{
			LayerMask m = new LayerMask();
			m.m_Mask = intVal;
			return m;
		}

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			for (int i = 0; i < 32; i++)
				if (s_names[i] == layerName) return i;
			return -1;
		}
	}
}
