/*
 * Runs the startup sequence before the main menu. A coroutine first settles screen orientation and
 * quality, shows the loading texture on whichever of the two UI textures matches the current
 * orientation, then plays each splash object in turn. When the splashes end, the loading type
 * decides whether a tap starts loading or loading starts at once. Loading goes to the tutorial or
 * to the main menu, depending on whether the tutorial was played. In the keep-alive mode the
 * object survives the scene load and publishes itself in s_instance, Update reveals the tap prompt
 * once globals.s_instance exists, and the tap then destroys it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Boo.Lang;
using UnityScript.Lang;

[Serializable]
public class gui_loading_main_menu : MonoBehaviour
{
	public Texture loading_texture;
	public string loading_texture_name = string.Empty;
	public GameObject music_go;
	public GameObject game_logo_root;
	public UILabel loading_label;
	public UITexture ui_texture_landscape;
	public UITexture ui_texture_portrait;
	public GameObject gui_root;

	public MainMenuLoadingType main_menu_loading_type = MainMenuLoadingType.MMLT_NORMAL;

	public GameObject tap_to_start_root;
	public SplashTextureInfo[] splash_textures;

	public Camera gui_camera;
	public GameObject screen_orientation_handler;

	[NonSerialized]
	public static GameObject s_music_go;
	[NonSerialized]
	public static Texture s_loading_texture;
	[NonSerialized]
	public static gui_loading_main_menu s_instance;

	string m_mission_name = " ";
	int m_splash_texture_ix;
	int m_after_loading_frames_cnt;

	bool m_loading;
	GameObject m_main_cam_go;

	float m_music_volume;
	bool m_music_fade_in;

	/// <summary>
	/// Each orientation switch is waited on for at most one second of unscaled time, stopping early
	/// when the device reports the requested layout or when the requested orientation is changed by
	/// something else. Landscape is chosen when the stored preference is 1, or when no preference
	/// is stored and landscape is preferred by default.
	/// </summary>
	public virtual IEnumerator ChangeSplashScreensCR() {
		globals.DetectDevices();

		if(PlatformUtils.IsPortraitLandscapeChangeAllowed()){
			bool hasOrientationPref = ObscuredPrefs.HasKey("orientation_landscape");
			float orientationTimer = 1f;
			if((!hasOrientationPref && globals.IsLandscapePrefered()) || ObscuredPrefs.GetInt("orientation_landscape", 0) == 1){
				if(!PlatformUtils.IsLandscape()){
					Screen.orientation = ScreenOrientation.LandscapeLeft;
					yield return null;
					while(Screen.orientation == ScreenOrientation.LandscapeLeft && !PlatformUtils.IsLandscape() && orientationTimer > 0){
						orientationTimer -= Time.unscaledDeltaTime;
						yield return null;
					}
				}
			}else if(PlatformUtils.IsLandscape()){
				Screen.orientation = ScreenOrientation.Portrait;
				yield return null;
				while(Screen.orientation == ScreenOrientation.Portrait && PlatformUtils.IsLandscape() && orientationTimer > 0){
					orientationTimer -= Time.unscaledDeltaTime;
					yield return null;
				}
			}
		}

		QualityManager.InitQuality();
		if(QualityManager.s_screen_res_ratio_ix != 0)
			yield return null;

		if(!loading_texture)
			loading_texture = GUIMy.LoadGUITexture(loading_texture_name);

		if(loading_label)
			loading_label.gameObject.SetActive(false);

		// Only one of the two textures stays visible, chosen by the orientation settled above; the
		// other is hidden.
		if(PlatformUtils.IsLandscape()){
			ui_texture_landscape.mainTexture = loading_texture;
			ui_texture_portrait.gameObject.SetActive(false);
		}else{
			ui_texture_portrait.mainTexture = loading_texture;
			ui_texture_landscape.gameObject.SetActive(false);
		}

		if(splash_textures != null && splash_textures.Length != 0){
			PlatformUtils.StartActivityIndicator();
			// m_splash_texture_ix is a field, so the loop resumes from its current value. Entries
			// with no object, or whose object does not report active after activation, are skipped
			// without waiting.
			while(m_splash_texture_ix < splash_textures.Length){
				if(splash_textures[m_splash_texture_ix].texture_go){
					splash_textures[m_splash_texture_ix].texture_go.SetActive(true);
					if(splash_textures[m_splash_texture_ix].texture_go.active){
						if(gui_camera)
							gui_camera.backgroundColor = splash_textures[m_splash_texture_ix].background_color;

						// The background colour is set before the wait, so it matches the splash
						// for its full show_time seconds.
						yield return new WaitForSeconds(splash_textures[m_splash_texture_ix].show_time);

						splash_textures[m_splash_texture_ix].texture_go.SetActive(false);
					}
				}
				m_splash_texture_ix++;
			}
			PlatformUtils.StopActivityIndicator();
		}

		AfterSplashScreensFinished();
	}

	/// <summary>
	/// s_instance is reset here so that it is non-null only after a load coroutine of this
	/// component sets it; OnTapToStartClicked depends on this in keep-alive mode.
	/// </summary>
	public virtual void Awake(){
		s_instance = null;

		// gui_root is a separate object, so it is kept as well, and both survive the level load
		// until the tap destroys them.
		if(main_menu_loading_type == MainMenuLoadingType.MMLT_DONT_DESTROY_LOAD_THEN_TAP){
			DontDestroyOnLoad(gameObject);
			if(gui_root)
				DontDestroyOnLoad(gui_root);
		}

		// Assigning the current orientation to itself and turning off every autorotation direction
		// locks the screen to its present layout.
		Screen.orientation = Screen.orientation;
		Screen.autorotateToLandscapeLeft = false;
		Screen.autorotateToLandscapeRight = false;
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;
		Input.simulateMouseWithTouches = false;
		PlatformUtils.DetectSPen();
		ImmersiveMode.AddCurrentActivity();

		if(loading_label)
			loading_label.gameObject.SetActive(false);

		GUIMy.HideCursor();

		if(game_logo_root)
			game_logo_root.SetActive(false);

		// A pair of debug flags is switched on only when a stored obscured preference holds one
		// exact value.
		if(ObscuredPrefs.GetInt("snehuliak", 0) == 623){
			globals.s_debug = true;
			VelvoNia.GlobalEx.s_debug = true;
		}
	}

	public virtual void Start() {
		StartCoroutine_Auto(ChangeSplashScreensCR());
		Analytics.OnGameStarted();
	}

	/// <summary>
	/// In tap-then-load mode nothing loads here; OnTapToStartClicked starts the same load coroutine
	/// later. Other modes show the loading label and start loading immediately.
	/// </summary>
	public virtual void AfterSplashScreensFinished(){
		if(game_logo_root)
			game_logo_root.SetActive(true);

		if(main_menu_loading_type == MainMenuLoadingType.MMLT_TAP_THEN_LOAD){
			if(tap_to_start_root != null)
				tap_to_start_root.SetActive(true);
		}else{
			if(loading_label)
				loading_label.gameObject.SetActive(true);

			if(Missions.s_played_tutorial)
				StartCoroutine_Auto(LoadMainMenuCR());
			else
				StartCoroutine_Auto(LoadTutorialCR());
		}
	}

	/// <summary>
	/// The one-frame wait lets the activity indicator and the label be drawn for a frame before
	/// loading begins.
	/// </summary>
	public virtual IEnumerator LoadTutorialCR(){
		PlatformUtils.StartActivityIndicator();
		int frame_cnt = 1;
		while(frame_cnt > 0){
			frame_cnt--;
			yield return null;
		}

		// Setting the counter to 1 arms Update, which shows the tap prompt on the first frame
		// after globals.s_instance appears in the loaded scene.
		if(main_menu_loading_type == MainMenuLoadingType.MMLT_DONT_DESTROY_LOAD_THEN_TAP){
			m_after_loading_frames_cnt = 1;
			s_instance = this;
		}

		gui_main_menu.s_initialized = true;
		Missions.LoadTutorialMission(false);
	}

	public virtual IEnumerator LoadMainMenuCR(){
		PlatformUtils.StartActivityIndicator();
		int frame_cnt = 1;
		while(frame_cnt > 0){
			frame_cnt--;
			yield return null;
		}

		if(main_menu_loading_type == MainMenuLoadingType.MMLT_DONT_DESTROY_LOAD_THEN_TAP){
			m_after_loading_frames_cnt = 1;
			s_instance = this;
		}

		// On Android, after a fetch request, the main expansion file path is polled once a second
		// until it exists, with no time limit. The loading texture is then reassigned and English
		// localization selected before loading proceeds.
		if(Application.platform == RuntimePlatform.Android){
			String expPath = GooglePlayDownloader.GetExpansionFilePath();
			if(expPath == null){
				if(loading_label)
					loading_label.text = "External storage is not available!";
			}else{
				String mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
				if(mainPath == null){
					if(loading_label)
						loading_label.text = "Downloading data...";

					yield return null;

					Debug.Log("GooglePlayDownloader.FetchOBB");
					GooglePlayDownloader.FetchOBB();
					while(mainPath == null){
						yield return new WaitForSeconds(1f);
						mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
					}
					Debug.Log("GooglePlayDownloader.Finished");

					if(!loading_texture)
						loading_texture = GUIMy.LoadGUITexture(loading_texture_name);

					if(PlatformUtils.IsLandscape())
						ui_texture_landscape.mainTexture = loading_texture;
					else
						ui_texture_portrait.mainTexture = loading_texture;

					Localization.LoadAndSelect("English");
					if(loading_label)
						loading_label.text = "Loading";

					yield return null;
				}
			}
		}

		if(screen_orientation_handler)
			screen_orientation_handler.SetActive(true);

		Missions.LoadMainMenu(false);
	}

	/// <summary>
	/// The count goes down only while globals.s_instance exists, so with a count of 1 the prompt
	/// appears on the first such frame.
	/// </summary>
	public virtual void Update(){
		if(m_after_loading_frames_cnt > 0 && globals.s_instance != null){
			m_after_loading_frames_cnt--;

			if(m_after_loading_frames_cnt == 0 && tap_to_start_root != null)
				tap_to_start_root.SetActive(true);
		}
	}

	/// <summary>
	/// In keep-alive mode a tap after loading tears the screen down: it deactivates, drops its
	/// texture reference, unloads unused assets and destroys itself and gui_root. In that mode, a
	/// tap before s_instance is set does nothing. In tap-then-load mode the tap hides the prompt
	/// and begins loading.
	/// </summary>
	public virtual void OnTapToStartClicked() {
		if(main_menu_loading_type == MainMenuLoadingType.MMLT_DONT_DESTROY_LOAD_THEN_TAP && s_instance != null){
			s_instance = null;
			gameObject.SetActive(false);
			if(gui_root)
				gui_root.SetActive(false);
			loading_texture = null;

			Resources.UnloadUnusedAssets();

			Destroy(gameObject);
			if(gui_root)
				Destroy(gui_root);
		}else if(main_menu_loading_type == MainMenuLoadingType.MMLT_TAP_THEN_LOAD){
			if(tap_to_start_root != null)
				tap_to_start_root.SetActive(false);

			if(loading_label)
				loading_label.gameObject.SetActive(true);

			if(Missions.s_played_tutorial)
				StartCoroutine_Auto(LoadMainMenuCR());
			else
				StartCoroutine_Auto(LoadTutorialCR());
		}
	}
}
