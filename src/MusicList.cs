/*
 * Plays tracks from a list in rotation across runs: Start picks the stored index, passes that
 * source to the music settings with scaled volume, and stores the next index under a key per save
 * state name.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using VelvoNia.Wrappers;

[Serializable]
public class MusicList : MonoBehaviour
{
	public AudioSource[] music_list;
	public string save_state_name;
	public int test_music_ix;

	public MusicList()
	{
		save_state_name = "survival";
		test_music_ix = -1;
	}

	public virtual void Start()
	{
		if (!RuntimeServices.EqualityOperator(music_list, null) && music_list.Length != 0)
		{
			// Any test index other than -1 overrides the stored one.
			int num = ((test_music_ix != -1) ? test_music_ix : CloudPrefsWrapper.GetInt(RuntimeServices.op_Addition("music_list_", save_state_name), 0));
			if (num >= music_list.Length)
				num = 0;
			AudioSource audioSource = music_list[num];
			if ((bool)(UnityEngine.Object)audioSource)
			{
				gui_settings.SetMusic(audioSource);
				gui_settings.SetOriginalMusicVolume(audioSource.volume);
				audioSource.volume = audioSource.volume * gui_settings.GetMusicVolume();
				audioSource.ignoreListenerVolume = true;
				if ((UnityEngine.Object)audioSource.clip == (UnityEngine.Object)null)
					audioSource.gameObject.SendMessage("LoadAudioClip", null, SendMessageOptions.DontRequireReceiver);
			}
			// With three tracks and index 2, the stored next index wraps to 0.
			num++;
			if (num >= music_list.Length)
				num = 0;
			CloudPrefsWrapper.SetInt(RuntimeServices.op_Addition("music_list_", save_state_name), num);
		}
	}

	public virtual void Main()
	{
	}
}
