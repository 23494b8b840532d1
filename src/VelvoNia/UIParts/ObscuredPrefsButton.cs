/*
 * Button that, when clicked, writes inspector-configured key/value pairs into ObscuredPrefs, all
 * bool pairs first and then all string pairs.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace VelvoNia.UIParts
{
    /// <summary>
    /// Serializable so the pair lists can be edited and saved in the Unity inspector.
    /// </summary>
    [System.Serializable]
    public class BoolKeyValuePair
    {
        public string Key;
        public bool Value;
    }

    [System.Serializable]
    public class StringKeyValuePair
    {
        public string Key;
        public string Value;
    }

	public class ObscuredPrefsButton : MonoBehaviour 
	{
        public List<BoolKeyValuePair> ObsPrefsBool = new List<BoolKeyValuePair>();

        public List<StringKeyValuePair> ObsPrefsString = new List<StringKeyValuePair>();

		void OnClick()
		{
            if (ObsPrefsBool != null)
            {
                foreach (BoolKeyValuePair p in ObsPrefsBool)
                {
                    // Null entries and entries with empty keys are skipped; duplicate keys are
                    // written in list order, so the last one wins.
                    if (p != null && !string.IsNullOrEmpty(p.Key))
                    {
                        ObscuredPrefs.SetBool (p.Key, p.Value);
                    }
                }
            } 

            if (ObsPrefsString != null)
            {
                foreach (StringKeyValuePair p in ObsPrefsString)
                {
                    if (p != null && !string.IsNullOrEmpty(p.Key))
                    {
                        ObscuredPrefs.SetString (p.Key, p.Value);
                    }
                }
            }
		}
	}
}
