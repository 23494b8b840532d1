/*
 * One lookup entry: LocalizeTextMy matches english_text and returns coded_text.
 */
using System;
using UnityEngine;

[Serializable]
public class TextData {
	public string english_text;
	public string trans_text;
	public string coded_text;
}
