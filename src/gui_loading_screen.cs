/*
 * Shows a loading screen for a mission. Awake clears global state, starts music that persists
 * across the load, picks a caption and a loading texture, and shows the texture on the UI texture
 * matching the current orientation. Start waits one frame and calls OnLoadLevel, which frees the
 * texture and loads the prepared mission; Start skips this when use_ngui_tween_fade_in is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class gui_loading_screen : MonoBehaviour
{
	public Texture loading_texture;
	public string loading_texture_name = string.Empty;
	public bool show_loading_text = true;
	public GameObject music_go;
	public UILabel loading_label;
	public UILabel mission_name_label;
	public UITexture ui_texture_landscape;
	public UITexture ui_texture_portrait;

	public bool use_ngui_tween_fade_in;	

	[NonSerialized]
	public static GameObject s_music_go;

	string m_mission_name = " ";

	float m_music_volume;
	bool m_music_fade_in;

	public virtual void Awake(){
		globals.LevelLoaded();
		globals.ClearAllStaticData(false);
		InputMy.ClearState();

		// The music object survives the scene load and ignores the listener volume, so its level
		// comes only from its own volume scaled by the music setting. Equal minimum and maximum
		// distances keep distance from changing it.
		if(music_go && music_go.audio){
			s_music_go = music_go;
			DontDestroyOnLoad(music_go);
			m_music_volume = s_music_go.audio.volume * gui_settings.s_music_volume;
			s_music_go.audio.ignoreListenerVolume = true;
			s_music_go.audio.volume = m_music_volume;
			s_music_go.audio.minDistance = 20000;
			s_music_go.audio.maxDistance = 20000;
			s_music_go.audio.Play();
		}

		if(show_loading_text){
			MissionInfo mi = Missions.GetMissionInfo(Missions.s_mission_id);
			if(mi != null){
				eDifficulty diff = (eDifficulty)globals.s_difficulty;
				// The caption is one of four choices: the event's short name, "Credits", a
				// localized mission label with a 1-based part number (part index 0 gives "#1"), or
				// the localized survival label.
				if(Achievements.s_event_playing)
					m_mission_name = Achievements.s_event_playing.short_name;
				else if(Missions.s_mission_id == MissionId.CREDITS)
					m_mission_name = "Credits";
				else if(globals.IsArcade())
					m_mission_name = Localization.Get("MISSION") + " #" + (Missions.GetMissionPartIx(Missions.s_mission_id, Missions.s_mission_part, globals.s_difficulty) + 1);
				else
					m_mission_name = Localization.Get("SURVIVAL");

				// A part-specific texture named loading_screen_name, underscore, part is tried
				// first, falling back to the mission's base texture.
				if(!loading_texture){
					loading_texture = GUIMy.LoadGUITexture(mi.loading_screen_name + "_" + Missions.s_mission_part);
					if(!loading_texture)
						loading_texture = GUIMy.LoadGUITexture(mi.loading_screen_name);
				}
			}else if(!loading_texture)
				loading_texture = GUIMy.LoadGUITexture(loading_texture_name);

			if(loading_label)
				loading_label.gameObject.SetActive(true);
			if(mission_name_label){
				mission_name_label.gameObject.SetActive(true);
				mission_name_label.text = m_mission_name;
			}
		}else{
			if(!loading_texture)
				loading_texture = GUIMy.LoadGUITexture(loading_texture_name);
			if(loading_label)
				loading_label.gameObject.SetActive(false);
			if(mission_name_label)
				mission_name_label.gameObject.SetActive(false);
		}

		if(PlatformUtils.IsLandscape()){
			ui_texture_landscape.mainTexture = loading_texture;
			ui_texture_portrait.gameObject.SetActive(false);
		}else{
			ui_texture_portrait.mainTexture = loading_texture;
			ui_texture_landscape.gameObject.SetActive(false);
		}

		GUIMy.HideCursor();

		if(PlatformUtils.IsLandscape())
			PlatformUtils.SetWideGui(true);
	}

	public virtual IEnumerator Start() {
		PlatformUtils.StartActivityIndicator();

		if(!use_ngui_tween_fade_in){
			yield return null;
			OnLoadLevel();
		}
	}

	public virtual IEnumerator MusicFadeInCR() {
		m_music_fade_in = true;
		float timer_start = Time.timeSinceLevelLoad;
		while(Time.timeSinceLevelLoad - timer_start < 0.5f){
			// Volume ramps linearly from 0 to m_music_volume over 0.5 s, so at 0.25 s it is half;
			// the assignment after the loop sets the exact final value.
			s_music_go.audio.volume = m_music_volume * 2 * (Time.timeSinceLevelLoad - timer_start);
			yield return null;
		}
		s_music_go.audio.volume = m_music_volume;
		m_music_fade_in = false;
	}

	public virtual void OnLoadLevel(){
		// The texture reference is cleared before UnloadUnusedAssets so the loading image can be
		// released ahead of the mission load.
		loading_texture = null;
		Resources.UnloadUnusedAssets();
		GC.Collect();

		globals.s_level_loading_time = Time.realtimeSinceStartup;
		
		Missions.LoadPreparedMission(false);
	}
}
