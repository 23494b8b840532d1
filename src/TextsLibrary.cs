/*
 * Keeps one instance alive across scene loads to hold on-screen strings and translate English text
 * through an inspector-filled table. Awake picks which instance survives and sets s_instance, so
 * LocalizeText returns English unchanged until then. Start then rewrites entries in s_texts for
 * the Chinese, Xperia or standalone builds.
 */
using Boo.Lang;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class TextsLibrary : MonoBehaviour {
	public TextAsset text_asset;
	public TextData[] text_data_list;
	[NonSerializedAttribute]
	private static GameObject s_undestroyable_instance;
	[NonSerializedAttribute]
	public static TextsLibrary s_instance;
	[NonSerializedAttribute]
	public static string[] s_texts = new string[] {
		string.Empty, 
		"Checkpoint", 
		"Double Tap to Drop a Bomb", 
		"Destroy bridges and buildings\nfor extra Money", 
		"Tap to start", 
		"Move airplane with finger", 
		"Tap 'Super Cannon' button", 
		"Tap 'Tail Gunner' button", 
		"What a nightmare.\nBetter luck in real fight."
		};
	public virtual void Awake() {
		// A second copy that arrives with a new scene is destroyed, so the first object and its
		// table stay in use.
		if (!!s_undestroyable_instance && s_undestroyable_instance != this.gameObject) {
			UnityEngine.Object.Destroy(this.gameObject);
		}else {
			UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
			s_undestroyable_instance = this.gameObject;
			s_instance = this;
		}
	}
	public virtual void Start() {
		if (s_instance == this) {
			if (globals.s_chinese_version) {
				s_texts[1] = LocalizeTextMy("Checkpoint");
			}
			if (globals.s_sony_xperia) {
				s_texts[2] = "Press  LB  or  RB  to Drop a Bomb";
			}
			// This check runs after the Xperia case, so on a standalone build this text wins.
			if (PlatformUtils.IsStandalone()) {
				s_texts[2] = "Press Space or Left Mouse Button\nto Drop a Bomb";
			}
		}
	}
	public static string LocalizeText(string _english_text) {
		return (!((globals.s_chinese_version) && (!!s_instance))) ? _english_text : s_instance.LocalizeTextMy(_english_text);
	}
	public virtual string LocalizeTextMy(string _english_text) {
		int loop_to = System.Linq.Enumerable.Count(text_data_list) - 1;
		for (int i = 0; i <= loop_to; i++) {
			if (text_data_list[i].english_text == _english_text) {
				return text_data_list[i].coded_text;
			}
		}
		// With no match, this returns an empty string rather than the English input.
		return string.Empty;
	}
}
