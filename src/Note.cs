/*
 * Holds an editable multi-line text note on a game object.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class Note : MonoBehaviour
{
	[Multiline]
	public string note_text;

	public Note()
	{
	}

	public virtual void Main()
	{
	}
}
