/*
 * Holds an inspector-editable array of audio clip entries; it has no behavior.
 */
using System;
using UnityEngine;

[Serializable]
public class SoundCompressionInfo
{
	public AudioClip m_sound;
}

[Serializable]
public class SoundCompressionList : MonoBehaviour
{
	public SoundCompressionInfo[] sound_compression;

	public virtual void Main()
	{
	}
}
