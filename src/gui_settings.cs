/*
 * Holds the game's player settings in static fields and draws the settings menu pages with Unity's
 * immediate-mode GUI. AwakeInit loads stored values from PlayerPrefs over device-dependent
 * defaults, pushes the control values into player_controller and applies music, effects volume and
 * quality. The GUI methods run every GUI pass, and GUIPlayerSettings picks one page from
 * m_menu_type. Each page's Back button writes its values to PlayerPrefs and returns to the main
 * page. Static helpers let other code save state, control music volume and resync the music to the
 * camera's progress. The static fields are shared through s_instance, which Awake sets.
 */
using UnityEngine;

[System.Serializable]
public class gui_settings : MonoBehaviour
{
	/// <summary>
	/// Scales the effects volume in ApplySoundVolume: the listener volume is 0.7 times
	/// s_sound_volume, so a full effects slider gives 0.7.
	/// </summary>
	public static float s_volume_ratio = 0.7f;
	/// <summary>
	/// Tilt sensitivity, kept in 0.1..0.6 by the slider and by the arrow-key steps.
	/// </summary>
	public static float s_tilt_sensitivity = .35f;
	/// <summary>
	/// Calibrated tilt zero angle; the calibration page only stores values in -0.95..0.1.
	/// </summary>
	public static float s_controls_zero_pos = -0.5f;
	/// <summary>
	/// Control scheme code: 0 touch, 1 tilt, 2 relative touch, 3 joypad, going by the pages each
	/// code opens. It is not the grid index, because the grid swaps codes 1 and 2.
	/// </summary>
	public static int s_controlls_type = 0;
	/// <summary>
	/// Relative touch sensitivity; the slider keeps it between 1 and s_relative_sensitivity_max.
	/// </summary>
	public static float s_relative_sensitivity = 1.5f;
	public static float s_joypad_sensitivity = 1;
	public static float s_keyboard_sensitivity = 1;
	public static float s_mouse_sensitivity = 1.5f;
	public static bool s_mouse_use_system = true;
	public static int s_graphic_quality = 1;
	/// <summary>
	/// Selected button layout, 0..5. Layout 5 is offered only in landscape, and 2 is the default
	/// when nothing is stored.
	/// </summary>
	public static int s_buttons_layout = 2;
	public static bool s_mac_use_default_gamepad_controlls = true;
	public static string[] s_controls_texts = new string[ 4 ]{ "Touch", "Relative Touch", "Tilt", "Joypad" };
	/// <summary>
	/// Grid labels in grid-index order, two per row, so index 1 is the second entry and index 2 the
	/// third.
	/// </summary>
	public static string[] s_controls_texts_translated = new string[ 4 ]{ "Touch", "Relative Touch", "Tilt", "Joypad" };
	
	public Texture plane_front;
	
	public Texture white_texture;
	
	public Texture calibrate_slide_bar;
	
	public AudioSource button_sound;
	
	public Texture chain_texture;
	
	public Texture check_mark;
	
	public Texture bomb_btn_texture;
	
	/// <summary>
	/// Index 0 means visible, which matches the mapping in GUIButtonLayout.
	/// </summary>
	public static string[] s_bomb_btn_visibility_texts = new string[ 2 ]{ "On", "Off" };
	
	public bool in_game = false;
	
	public Texture[] buttons_layout_list;
	
	/// <summary>
	/// Set by Awake; the static helpers do nothing or return null while it is unset.
	/// </summary>
	public static gui_settings s_instance = null;
	
	/// <summary>
	/// Selects which page GUIPlayerSettings draws; every Back button returns it to SMT_MAIN.
	/// </summary>
	eSettingsMenuType m_menu_type = eSettingsMenuType.SMT_MAIN;
	
	/// <summary>
	/// Smoothed zero position carried between calibration frames.
	/// </summary>
	float m_prev_zero_pos = 0;
	
	AudioSource m_music;
	
	float m_prev_music_volume = 1;
	
	float m_prev_sound_volume = 1;
	
	public static float s_music_volume = 1;
	
	public static float s_sound_volume = 1;
	
	/// <summary>
	/// Music source volume captured at init; SetMusicVolumeInternal scales this base rather than
	/// the current volume, so repeated calls do not compound.
	/// </summary>
	float m_original_music_volume = 1;
	
	public static bool s_bomb_btn_visible = true;
	
	/// <summary>
	/// Music time recorded by SetMusicTime; a negative value means none, and ResyncMusic then
	/// measures from the camera start position.
	/// </summary>
	static float s_music_start_time = -1;
	
	/// <summary>
	/// Camera z at the moment SetMusicTime was called, paired with s_music_start_time.
	/// </summary>
	static float s_music_start_pos_z = 0;
	
	GUIMy m_gui_my;
	
	int m_slide_bar_ix;
	
	/// <summary>
	/// Keyboard focus for the s_sony_xperia navigation. 0..3 are the grid cells (column ix%2, row
	/// ix/2), 4 is calibrate, 5 is the tilt slider, 6 is music and 7 is effects.
	/// </summary>
	int m_button_ix;
	
	/// <summary>
	/// Static, so ClearSettings in AwakeInit can run only on the first init while these statics
	/// live.
	/// </summary>
	public static bool s_initialized = false;
	
	public static eQuality s_quality = eQuality.QUALITY_NORMAL;
	
	/// <summary>
	/// Upper bound for the relative sensitivity slider and arrow steps; AwakeInit lowers it to 2 on
	/// one PlatformUtils device check.
	/// </summary>
	public static float s_relative_sensitivity_max = 4;
	/// <summary>
	/// Registers the singleton and adds the GUIMy component whose buttons and key queries the pages
	/// use.
	/// </summary>
	public new void   Awake(){
		s_instance = this;
		m_gui_my = gameObject.AddComponent( typeof( GUIMy ) ) as GUIMy;
	}
	
	/// <summary>
	/// Re-initialises the menu and music sync state, then applies device defaults before reading
	/// PlayerPrefs, so stored values override the defaults. For example, the s_sony_xperia default
	/// of scheme 2 is replaced when "controlls_type" exists. It ends by applying music volume,
	/// effects volume and quality.
	/// </summary>
	public virtual void AwakeInit(){
		s_music_start_time = -1;
		s_music_start_pos_z = 0;
		m_menu_type = eSettingsMenuType.SMT_MAIN;
		
		// ClearSettings itself returns unless globals.s_debug is set, so this clears only debug
		// builds.
		if( !s_initialized && globals.s_apple_demo )
			ClearSettings();
		
		s_initialized = true;
		
		/// reset for a xperia device
		globals.CheckSonyXperiaPlay();
		if( globals.s_sony_xperia ){
			s_controlls_type = 2;
			s_relative_sensitivity = 2;
			// Pushed now so player_controller matches even when no scheme is stored.
			player_controller.SetControllsType( s_controlls_type );
		}
		
		if( PlatformUtils.IsiPad() ) 
			s_relative_sensitivity = 2.5f;
		else if( PlatformUtils.IsIPhone() )
			s_relative_sensitivity_max = 2;
			
		
		// Values that player_controller consumes are pushed to it as they are read; the remaining
		// values are only kept in the statics.
		if( PlayerPrefs.HasKey( "controlls_type" ) ){
			s_controlls_type = PlayerPrefs.GetInt( "controlls_type" );
			player_controller.SetControllsType( s_controlls_type );
		}
		
		if( PlayerPrefs.HasKey( "controlls_zero_pos" ) ){
			s_controls_zero_pos = PlayerPrefs.GetFloat( "controlls_zero_pos" );
			player_controller.SetControllsZeroPos( s_controls_zero_pos );
		}
		
		
		if( PlayerPrefs.HasKey( "controlls_sensitivity" ) ){
			s_tilt_sensitivity = PlayerPrefs.GetFloat( "controlls_sensitivity" );
			player_controller.SetControllsSensitivity( s_tilt_sensitivity );
		}
		
		if( PlayerPrefs.HasKey( "relative_sensitivity" ) )
			s_relative_sensitivity = PlayerPrefs.GetFloat( "relative_sensitivity" );
		
		if( PlayerPrefs.HasKey( "joypad_sensitivity" ) )
			s_joypad_sensitivity = PlayerPrefs.GetFloat( "joypad_sensitivity", 1.0f );
		
		if( PlayerPrefs.HasKey( "keyboard_sensitivity" ) )
			s_keyboard_sensitivity = PlayerPrefs.GetFloat( "keyboard_sensitivity", 1.0f );
		
		if( PlayerPrefs.HasKey( "mouse_sensitivity" ) )
			s_mouse_sensitivity = PlayerPrefs.GetFloat( "mouse_sensitivity" , 1.5f);
		
		if( PlayerPrefs.HasKey( "mouse_use_system" ) )
			s_mouse_use_system = PlayerPrefs.GetInt( "mouse_use_system", 1 ) == 0? false : true;
		
		if( PlayerPrefs.HasKey( "mac_use_default_gamepad_controlls" ) )
			s_mac_use_default_gamepad_controlls = (PlayerPrefs.GetInt( "mac_use_default_gamepad_controlls", 1 ) == 0)? false : true;
		
		if( PlayerPrefs.HasKey( "music_volume" ) )
			s_music_volume = PlayerPrefs.GetFloat( "music_volume" );
		
		if( PlayerPrefs.HasKey( "sound_volume" ) )
			s_sound_volume = PlayerPrefs.GetFloat( "sound_volume" );
		
		// Cast without a range check, so the enum takes whatever integer was stored.
		if( PlayerPrefs.HasKey( "graphic_quality_new" ) )
		 	s_quality = (eQuality)PlayerPrefs.GetInt( "graphic_quality_new" );
		
		ReadButtonsLayout();
		
		// Visibility resets to shown before the stored value is read; s_chinese_version then
		// forces it hidden whatever was stored.
		s_bomb_btn_visible = true;
		
		if ( globals.s_apple_demo )
			s_bomb_btn_visible = true;
		
		if( PlayerPrefs.HasKey( "bomb_btn_visible" ) )
			s_bomb_btn_visible = PlayerPrefs.GetInt( "bomb_btn_visible" ) == 0? false : true;
		
		if( globals.s_chinese_version )
			s_bomb_btn_visible= false;
		
		// music
		GameObject music_go = GameObject.Find( "Music" );
		// The music source is looked up by the GameObject name "Music"; if none is found, m_music
		// stays null and the music code is skipped.
		m_music = music_go? music_go.audio : null;
		if( m_music ){
			// The authored volume is captured before SetMusicVolume scales it.
			m_original_music_volume = m_music.volume;
			// Music ignores AudioListener.volume, so the effects slider and ResyncMusic's
			// temporary mute do not affect it; only SetMusicVolume changes it.
			m_music.ignoreListenerVolume = true;
			SetMusicVolume( s_music_volume );
		}
		ApplySoundVolume();
		ApplyQualitySettings();
	}
	
	
	
	/// <summary>
	/// Tracks the device angle and shows it as a plane on a slide bar until Done stores it. The raw
	/// angle is the accelerometer y, or the mouse height mapped to -1..1 when there is no
	/// acceleration input. Each frame it is clamped to -0.95..0.1 and blended 70/30 with the
	/// previous value. Example: previous -0.5 and mouse y 240 give 240/480*2-1 = 0, so -0.5*0.7 +
	/// 0*0.3 = -0.35.
	/// </summary>
	public virtual void GUICalibration(){
		float zero_pos = 0;
		Vector3 acc_value = Vector3.zero;
		if( PlatformUtils.GetAccelerationInput( ref acc_value ) ){
			zero_pos = acc_value.y;
		} else {
			zero_pos = Mathf.Clamp( Input.mousePosition.y / 480, 0, 1 ) * 2 - 1;
		}
		// Because the previous value starts at 0 and both parts are in range, the blend stays
		// within -0.95..0.1.
		zero_pos = m_prev_zero_pos * .7f + Mathf.Clamp( zero_pos, -.95f, .1f ) * .3f;
		m_prev_zero_pos = zero_pos;
		if( calibrate_slide_bar )
			GUI.DrawTexture( PlatformUtils.GuiRect( 148, 58, 24, 84 ), calibrate_slide_bar );
		// Maps -0.95..0.1 onto 0..1 for the plane's position; -0.35 gives 0.6/1.05 ≈ 0.57, so the
		// plane's top is at about 28+46 = 74.
		float t = (zero_pos + .95f) / 1.05f;
		GUI.DrawTexture( PlatformUtils.GuiRect( 128, 28 + t * 80, 64, 64 ), plane_front );
		
		GUIMy.Label( PlatformUtils.GuiRect( 10, 200, 300, 150 ), "Hold Your Device at Desired Playing Angle" );
		if( m_gui_my.ButtonAccept( PlatformUtils.GuiRect( 80, 400, 160, 50 ), "Done" ) ){
			s_controls_zero_pos = Mathf.Clamp( zero_pos, -.95f, .1f );
			m_menu_type = eSettingsMenuType.SMT_MAIN;
		}
	}
	
	/// <summary>
	/// Lets the player toggle the bomb button and pick a button layout. Changes are written to
	/// PlayerPrefs in the same frame they happen, and while in_game the player's weapon textures
	/// are rebuilt at once.
	/// </summary>
	public virtual void GUIButtonLayout(){
		
		if( globals.s_debug && GUI.Button( PlatformUtils.GuiRect( 50, 20, 220, 50 ), "Clear Settings", new GUIStyle("button_small") ) )
			ClearSettings();
		
		// Snapshots taken before the widgets run, so the checks at the end detect a change made
		// this frame.
		bool prev_bomb_visible = s_bomb_btn_visible;
		
		if( ! globals.s_chinese_version ){
			GUIMy.Rectangle( PlatformUtils.GuiRect( 4, 76, 312, 58 ) );
			
			Color prev_col = GUI.color;
			// BOMB
			float bomb_alpha = s_bomb_btn_visible? 1 : 0.5f;
			GUI.color = new Color( prev_col.r, prev_col.g, prev_col.b, bomb_alpha );
			GUI.DrawTexture( PlatformUtils.GuiRect( 10, 85, 40, 40 ), bomb_btn_texture );
			GUI.color = new Color( prev_col.r, prev_col.g, prev_col.b, prev_col.a ); // prev alpha
			globals.ShadowTextSmall( PlatformUtils.GuiRect( 50, 80, 140, 50 ), "Bomb button", new Color( 2, 2, 2, 1 ), eTextAlign.TA_CENTER );
			
			int vis_sel = GUI.SelectionGrid( PlatformUtils.GuiRect( 190, 85, 120, 40 ), s_bomb_btn_visible? 0 : 1, s_bomb_btn_visibility_texts, 2, "button_small_grid" );
			s_bomb_btn_visible = vis_sel == 0? true : false;
		}
		// BUTTONS LAYOUT
		GUIMy.Rectangle( PlatformUtils.GuiRect( 4, 176+4, 312, 240 ) );
		globals.ShadowTextSmall( PlatformUtils.GuiRect( 10, 190, 300, 50 ), "Buttons Layout", new Color( 2, 2, 2, 1 ), eTextAlign.TA_CENTER );
		int prev_layout = s_buttons_layout;
		Rect cur_pos = new Rect(); // cursor
		// Each button sets its layout when clicked. Buttons are laid out two rows by three
		// columns, with layout 0 in the middle of the lower row and layout 5 above it in landscape
		// only.
		if( GUI.Button( PlatformUtils.GuiRect( 20, 240, 88, 88 ), buttons_layout_list[ 1 ], new GUIStyle( s_buttons_layout != 1? "button_small" : "button_selected" ) ) ) s_buttons_layout = 1;
		if( GUI.Button( PlatformUtils.GuiRect( 220, 240, 88, 88 ), buttons_layout_list[ 3 ], new GUIStyle( s_buttons_layout != 3? "button_small" : "button_selected" ) ) ) s_buttons_layout = 3;
		if( GUI.Button( PlatformUtils.GuiRect( 20, 330, 88, 88 ), buttons_layout_list[ 2 ], new GUIStyle( s_buttons_layout != 2? "button_small" : "button_selected" ) ) ) s_buttons_layout = 2;
		if( GUI.Button( PlatformUtils.GuiRect( 220, 330, 88, 88 ), buttons_layout_list[ 4 ], new GUIStyle( s_buttons_layout != 4? "button_small" : "button_selected" ) ) ) s_buttons_layout = 4;
		if( GUI.Button( PlatformUtils.GuiRect( 120, 330, 88, 88 ), buttons_layout_list[ 0 ], new GUIStyle( s_buttons_layout != 0? "button_small" : "button_selected" ) ) ) s_buttons_layout = 0;
		
		if( PlatformUtils.IsLandscape() )
			if( GUI.Button( PlatformUtils.GuiRect( 120, 240, 88, 88 ), buttons_layout_list[ 5 ], new GUIStyle( s_buttons_layout != 5? "button_small" : "button_selected" ) ) ) s_buttons_layout = 5;
			
		// Places the check mark at the centre of the selected layout's 88-pixel button: 20+44-14 =
		// 50 for the left column. Unknown values fall to layout 1's spot.
		switch( s_buttons_layout ){
		case 0: // MBBT
			cur_pos = PlatformUtils.GuiRect( 150, 360, 28, 28 );
			break;
		case 1: // LRTB
		default:
			cur_pos = PlatformUtils.GuiRect( 50, 270, 28, 28 );
			break;
		case 2: // LTBR
			cur_pos = PlatformUtils.GuiRect( 50, 360, 28, 28 );
			break;
		case 3: // TBLR
			cur_pos = PlatformUtils.GuiRect( 250, 270, 28, 28 );
			break;
		case 4: // RLTB
			cur_pos = PlatformUtils.GuiRect( 250, 360, 28, 28 );
			break;
		case 5: // BTMB
			cur_pos = PlatformUtils.GuiRect( 150, 270, 28, 28 );
			break;
		}
		// Drawn after the buttons, so the mark appears on top of the selected one.
		GUI.DrawTexture( cur_pos, check_mark, ScaleMode.ScaleToFit );
		// Back
		if( m_gui_my.ButtonCancel( PlatformUtils.GuiRect( 40, 425, 240, 50 ), "Back", globals.s_chinese_version? "button" : "button_small" ) ) m_menu_type = eSettingsMenuType.SMT_MAIN;
		// Store buttons layout
		if( prev_layout != s_buttons_layout )
			PlayerPrefs.SetInt( PlatformUtils.IsLandscape()? "buttons_layout_landscape" : "buttons_layout", s_buttons_layout );
		
		// Layout and bomb visibility are stored separately, and the layout goes under a separate
		// key per orientation, so portrait and landscape keep their own choice.
		if( s_bomb_btn_visible != prev_bomb_visible ) PlayerPrefs.SetInt( "bomb_btn_visible", s_bomb_btn_visible? 1 : 0 );
		if( in_game )
			if( prev_layout != s_buttons_layout || s_bomb_btn_visible != prev_bomb_visible )
				player_controller.s_instance.RecalcAllSpecialWeaponTextures( (eButtonLayout)s_buttons_layout );
	}
	
	/// <summary>
	/// Radio-style choice between low (30 FPS) and normal (60 FPS). The choice only takes effect
	/// and is saved when Back is pressed.
	/// </summary>
	public virtual void GUIQuality(){
		GUI.Box( PlatformUtils.GuiRect( 0, 0, 320, 100 ), string.Empty, new GUIStyle( "box_2_gray_75" ) );
		globals.ShadowTextSmall( PlatformUtils.GuiRect( 0, 0, 320, 100 ), "Performance\n&\nBattery consumption", new Color( 2, 2, 2, 1 ), eTextAlign.TA_CENTER );
		Color yellow_col = new Color( 2, 0.8f, 0.25f, 1 );
		Color white_col = new Color( 2, 2, 2, 1 );

		// LOW quality
		globals.ShadowTextSmall( PlatformUtils.GuiRect( 0, 168, 250, 50 ), "Low", s_quality != eQuality.QUALITY_LOW? white_col : yellow_col, eTextAlign.TA_CENTER );
		globals.ShadowText2( PlatformUtils.GuiRect( 0, 193, 250, 50 ), "30 FPS\nLower battery consumption", s_quality != eQuality.QUALITY_LOW? white_col : yellow_col, eTextAlign.TA_CENTER );
		
		GUIMy.Rectangle( PlatformUtils.GuiRect( 250, 185, 40, 40 ) );
		// A toggle returns true while it shows as on, so the selected option keeps reasserting
		// itself and clicking the other toggle switches s_quality.
		if( GUI.Toggle( PlatformUtils.GuiRect( 250, 185, 40, 40 ), s_quality == eQuality.QUALITY_LOW, string.Empty ) )
			s_quality = eQuality.QUALITY_LOW;
		
		// NORMAL quality
		globals.ShadowTextSmall( PlatformUtils.GuiRect( 0, 275, 250, 50 ), "Normal", s_quality != eQuality.QUALITY_NORMAL? white_col : yellow_col, eTextAlign.TA_CENTER );
		globals.ShadowText2( PlatformUtils.GuiRect( 0, 305, 250, 30 ), "60 FPS", s_quality != eQuality.QUALITY_NORMAL? white_col : yellow_col, eTextAlign.TA_CENTER );
		
		GUIMy.Rectangle( PlatformUtils.GuiRect( 250, 285, 40, 40 ) );
		if( GUI.Toggle( PlatformUtils.GuiRect( 250, 285, 40, 40 ), s_quality == eQuality.QUALITY_NORMAL, string.Empty ) )
			s_quality = eQuality.QUALITY_NORMAL;
		
		// Back
		if( m_gui_my.ButtonCancel( PlatformUtils.GuiRect( 40, 425, 240, 50 ), "Back", globals.s_chinese_version? "button" : "button_small" ) ) {
			PlayerPrefs.SetInt( "graphic_quality_new", (int)s_quality );
			ApplyQualitySettings();
			m_menu_type = eSettingsMenuType.SMT_MAIN;
		}
	}
	
	/// <summary>
	/// Settings page for standalone builds: mouse, gamepad and keyboard options plus audio, all
	/// saved when Back is pressed.
	/// </summary>
	public virtual void GUIPlayerSettingsStandalone(){
		if( globals.s_debug && GUI.Button( PlatformUtils.GuiRect( 50, 0, 220, 30 ), "Clear Settings", new GUIStyle("button_small") ) )
			ClearSettings();
		GUIMy.Rectangle( PlatformUtils.GuiRect( 3, 20, 314, 120 ) );
		globals.ShadowTextSmall( PlatformUtils.GuiRect( 0, 30, 180, 50 ), "Use system mouse\nsensitivity", new Color( 2, 2, 2, 1 ), eTextAlign.TA_CENTER );
		GUIMy.Rectangle( PlatformUtils.GuiRect( 185, 40, 30, 30 ) );
		s_mouse_use_system = GUI.Toggle( PlatformUtils.GuiRect( 185, 40, 30, 30 ), s_mouse_use_system, string.Empty );
		globals.ShadowTextSmall( PlatformUtils.GuiRect( 5, 83, 170, 50 ), "Mouse sensitivity", s_mouse_use_system? new Color( 2, 2, 2, 0.25f ) : new Color( 2, 2, 2, 1 ), eTextAlign.TA_CENTER );
		// Disables the mouse slider while system sensitivity is in use; re-enabling it afterwards
		// keeps the later controls interactive.
		GUI.enabled = !s_mouse_use_system;
		s_mouse_sensitivity = GUI.HorizontalSlider( PlatformUtils.GuiRect( 185, 97, 120, 22 ), s_mouse_sensitivity, .25f, 4 );
		GUI.enabled = true;
		
		// gamepad defaults
		GUIMy.Rectangle( PlatformUtils.GuiRect( 3, 155, 314, 120 ) );
		globals.ShadowTextSmall( PlatformUtils.GuiRect( 0, 165, 180, 50 ), "Use default\ngamepad controls", new Color( 2, 2, 2, 1 ), eTextAlign.TA_CENTER );
		GUIMy.Rectangle( PlatformUtils.GuiRect( 185, 175, 30, 30 ) );
		s_mac_use_default_gamepad_controlls = GUI.Toggle( PlatformUtils.GuiRect( 185, 175, 30, 30 ), s_mac_use_default_gamepad_controlls, string.Empty );
		// Keyboard sensitivity
		globals.ShadowTextSmall( PlatformUtils.GuiRect( 5, 215, 170, 50 ), "Keyboard / Gamepad\nsensitivity", new Color( 2, 2, 2, 1 ), eTextAlign.TA_CENTER );
		s_keyboard_sensitivity = GUI.HorizontalSlider( PlatformUtils.GuiRect( 185, 230, 120, 22 ), s_keyboard_sensitivity, 1, 2 );
		// debug: first joystick name
		if( globals.s_debug && Input.GetJoystickNames().Length > 0 )
			globals.ShadowTextSmall( PlatformUtils.GuiRect( 5, 175, 170, 20 ), Input.GetJoystickNames()[ 0 ], new Color( 1, 0, 0, 1 ), eTextAlign.TA_CENTER );
		
		// audio
		PlatformUtils.SetGuiOffsetY( -20 );
		GUI.Box( PlatformUtils.GuiRect( 0, 303, 320, 114 ), string.Empty, new GUIStyle( "box_2_gray_75" ) );
		globals.ShadowTextSmall( PlatformUtils.GuiRect( 5, 311, 170, 50 ), "Music volume", new Color( 2, 2, 2, 1 ), eTextAlign.TA_CENTER );
		// Volumes are snapshotted on mouse press, so the release check below compares the whole
		// drag against its start.
		if( Input.GetMouseButtonDown( 0 ) ){
			m_prev_music_volume = s_music_volume;
			m_prev_sound_volume = s_sound_volume;
		}
		
		float prev_volume = s_music_volume;
		s_music_volume = GUI.HorizontalSlider( PlatformUtils.GuiRect( 185, 325, 120, 22 ), s_music_volume, 0, 1 );
		// Music is re-scaled only when the slider actually moved this frame.
		if( prev_volume != s_music_volume && m_music )
			SetMusicVolume( s_music_volume );
		
		globals.ShadowTextSmall( PlatformUtils.GuiRect( 5, 361, 170, 50 ), "Effects volume", new Color( 2, 2, 2, 1 ), eTextAlign.TA_CENTER );
		prev_volume = s_sound_volume;
		s_sound_volume = GUI.HorizontalSlider( PlatformUtils.GuiRect( 185, 375, 120, 22 ), s_sound_volume, 0, 1 );
		if( prev_volume != s_sound_volume )
			ApplySoundVolume();
		
		// Plays button_sound once on release as a preview whenever the effects volume ended up
		// different from its value at press.
		if( Input.GetMouseButtonUp( 0 ) ){
			if( m_prev_sound_volume != s_sound_volume && button_sound )
				button_sound.Play();
		}
		PlatformUtils.SetGuiOffsetY( 0 );
		// Back
		if( m_gui_my.ButtonCancel( PlatformUtils.GuiRect( 40, 425, 240, 50 ), "Back", globals.s_chinese_version? "button" : "button_small" ) ) {
			m_menu_type = eSettingsMenuType.SMT_MAIN;
			
			PlayerPrefs.SetFloat( "music_volume", s_music_volume );
			PlayerPrefs.SetFloat( "sound_volume", s_sound_volume );
			
			PlayerPrefs.SetFloat( "mouse_sensitivity", s_mouse_sensitivity );
			PlayerPrefs.SetInt( "mouse_use_system", s_mouse_use_system? 1 : 0 );
			PlayerPrefs.SetInt( "mac_use_default_gamepad_controlls", s_mac_use_default_gamepad_controlls? 1 : 0 );
			PlayerPrefs.SetFloat( "keyboard_sensitivity", s_keyboard_sensitivity );
			// Notifies this GameObject's components that the player left settings.
			SendMessage( "OnLeaveSettings" );
		}
	}
	
	/// <summary>
	/// Entry point each GUI pass. It draws the dark backdrop, then standalone builds get their own
	/// page whatever m_menu_type is; otherwise a sub-page is shown or the main page, which holds
	/// the control scheme, sensitivities, sub-page buttons and audio. The main page's Back saves
	/// everything and pushes the control values to player_controller.
	/// </summary>
	public virtual void GUIPlayerSettings()
	{
		// The backdrop is enlarged by 3 units per side when the GUI is scaled in portrait,
		// presumably to cover the edges.
		if( PlatformUtils.IsGuiScaled() && !PlatformUtils.IsLandscape() )
			GUI.Box( PlatformUtils.GuiRect( -3, -3, 326, 486 ), string.Empty, new GUIStyle( "box_2_dark" ) );
		else
			GUI.Box( PlatformUtils.GuiRect( 0, 0, 320, 480 ), string.Empty, new GUIStyle( "box_2_dark" ) );
		
		if( PlatformUtils.IsStandalone() )
			GUIPlayerSettingsStandalone();
		else if( m_menu_type == eSettingsMenuType.SMT_CALIBRATION )
			GUICalibration();
		else if( m_menu_type == eSettingsMenuType.SMT_BUTTON_LAYOUT )
			GUIButtonLayout();
		else if( m_menu_type == eSettingsMenuType.SMT_QUALITY )
			GUIQuality();
		else {
		// controlls
		GUI.Box( PlatformUtils.GuiRect( 0, 0, 320, 241 ), string.Empty, new GUIStyle( "box_2_gray_75" ) );
		globals.ShadowTextSmall( PlatformUtils.GuiRect( 50, 5, 220, 30 ), "Control", new Color( 2, 2, 2, 1 ), eTextAlign.TA_CENTER );
		
		// Converts the scheme code to a grid index by swapping 1 and 2; the switch at the grid's
		// output converts back. An unknown code shows index 0.
		int sel_type = 0;
		switch( s_controlls_type ) {
			case 0:
				sel_type = 0;
				break;
			case 1:
				sel_type = 2;
			break;
			case 2:
				sel_type = 1;
				break;
			case 3:
				sel_type = 3;
				break;
		}
		
		// xperia
		Color blink_color = new Color();
		// Alpha, green and blue pulse between 0.5 and 1 over a one-second cycle with red fixed at
		// 1, so the focus box blinks between white and red.
		if( globals.s_sony_xperia ){
			blink_color.a = blink_color.g = blink_color.b = Mathf.PingPong( Time.realtimeSinceStartup * 1.0f, 0.5f ) + 0.5f;
			blink_color.r = 1;
		}
		
		GUIStyle grid_style = new GUIStyle( "button_small_grid" );
		// Moves the grid labels down 4 units while the grid is drawn for s_chinese_version in
		// landscape, then restores the offset.
		if( globals.s_chinese_version && PlatformUtils.IsLandscape() ){
			Vector2 grid_offset = grid_style.contentOffset;
			grid_offset.y = 4;
			grid_style.contentOffset = grid_offset;
		}
		
		int new_sel_type = GUI.SelectionGrid( PlatformUtils.GuiRect( -3, 30, 326, 100 ), sel_type, s_controls_texts_translated, 2, grid_style );
		
		if( globals.s_chinese_version && PlatformUtils.IsLandscape() ){
			Vector2 grid_offset = grid_style.contentOffset;
			grid_offset.y = 0;
			grid_style.contentOffset = grid_offset;
		}
		
		// Arrow keys move focus within the 2×2 grid. Down from the bottom row goes to 4 for the
		// tilt and relative schemes, which have extra rows, or straight to music (6) otherwise.
		if( globals.s_sony_xperia && m_button_ix < 4 ){
			if( m_gui_my.GetKeyDown( KeyCode.LeftArrow ) && m_button_ix % 2 != 0 ) m_button_ix--;
			else if( m_gui_my.GetKeyDown( KeyCode.RightArrow ) && m_button_ix % 2 == 0 ) m_button_ix++;
			else if( m_gui_my.GetKeyDown( KeyCode.DownArrow )  )
				if( m_button_ix < 2 ) m_button_ix += 2;
					else if( s_controlls_type == 2 || s_controlls_type == 1 ) m_button_ix = 4;
						else m_button_ix = 6;
			else if( m_gui_my.GetKeyDown( KeyCode.UpArrow ) && m_button_ix >= 2 )
				m_button_ix -= 2;
			
			else if( m_gui_my.GetAcceptKeyDown() )
				new_sel_type = m_button_ix;
			
			Color prev_color = GUI.color;
			GUI.color = blink_color;
			// Focus box for the grid cell: x = 2 + column*160, y = 30 + row*50.
			GUI.Box( PlatformUtils.GuiRect( 2 + (m_button_ix % 2) * 160, 30 + (m_button_ix / 2) * 50 , 156, 50 ), string.Empty, new GUIStyle( "box_2_empty" ) );
			GUI.color = prev_color;
		}
		switch( new_sel_type ){
		case 0:
			s_controlls_type = 0;
			break;
		case 1:
			s_controlls_type = 2;
			break;
		case 2:
			s_controlls_type = 1;
			break;
		case 3:
			s_controlls_type = 3;
			break;
		}
		
		if( s_controlls_type == 1 ){
			// calibrate
			if( GUIMy.ButtonStatic( PlatformUtils.GuiRect( 40, 130, 240, 50 ), "Calibrate Tilt", "button_small" ) ) m_menu_type = eSettingsMenuType.SMT_CALIBRATION;
			// sensitivity
			globals.ShadowTextSmall( PlatformUtils.GuiRect( 5, 183, 170, 50 ), "Tilt sensitivity", new Color( 2, 2, 2, 1 ), eTextAlign.TA_CENTER );
			
			// For tilt, 4 is the Calibrate button and 5 is the slider. Down and Up step by one, so
			// Up from 4 returns to grid cell 3 and Down from 5 reaches music at 6.
			if( globals.s_sony_xperia && m_button_ix >= 4 && m_button_ix <= 5 ){
				if( m_gui_my.GetKeyDown( KeyCode.DownArrow ) ) m_button_ix++;
				else if( m_gui_my.GetKeyDown( KeyCode.UpArrow ) ) m_button_ix--;
				
				Color prev_color = GUI.color;
				GUI.color = blink_color;
				if( m_button_ix == 5 ){
					if( m_gui_my.GetKeyDown( KeyCode.LeftArrow ) )
						s_tilt_sensitivity = Mathf.Clamp( s_tilt_sensitivity - 0.05f, 0.1f, 0.6f );
					else if( m_gui_my.GetKeyDown( KeyCode.RightArrow ) )
						s_tilt_sensitivity = Mathf.Clamp( s_tilt_sensitivity + 0.05f, 0.1f, 0.6f );
					GUI.Box( PlatformUtils.GuiRect( 5, 180, 312, 52 ), string.Empty, new GUIStyle( "box_2_empty" ) );
				} else {
					GUI.Box( PlatformUtils.GuiRect( 40, 130, 240, 50 ), string.Empty, new GUIStyle( "box_2_empty" ) );
					if( m_gui_my.GetAcceptKeyDown() ) m_menu_type = eSettingsMenuType.SMT_CALIBRATION;
				}
				GUI.color = prev_color;
			}
			
			// The slider still runs after the key steps, so mouse or touch input can also change
			// the value in the same frame.
			s_tilt_sensitivity = GUI.HorizontalSlider( PlatformUtils.GuiRect( 185, 197, 120, 22 ), s_tilt_sensitivity, .1f, 0.6f );
		} else if( s_controlls_type == 2 ){
			globals.ShadowTextSmall( PlatformUtils.GuiRect( 5, 153, 170, 50 ), "Touch sensitivity", new Color( 2, 2, 2, 1 ), eTextAlign.TA_CENTER );
			// For relative touch there is a single row; focus 4 or 5 both mean the slider, Down
			// jumps to music and Up to grid cell 3.
			if( globals.s_sony_xperia && m_button_ix >= 4 && m_button_ix <= 5 ){
				if( m_gui_my.GetKeyDown( KeyCode.DownArrow ) ) m_button_ix = 6;
				else if( m_gui_my.GetKeyDown( KeyCode.UpArrow ) ) m_button_ix = 3;
				Color prev_color = GUI.color;
				GUI.color = blink_color;
				if( m_gui_my.GetKeyDown( KeyCode.LeftArrow ) )
					s_relative_sensitivity = Mathf.Clamp( s_relative_sensitivity - 0.25f, 1, s_relative_sensitivity_max );
				else if( m_gui_my.GetKeyDown( KeyCode.RightArrow ) )
					s_relative_sensitivity = Mathf.Clamp( s_relative_sensitivity + 0.25f, 1, s_relative_sensitivity_max );
				GUI.Box( PlatformUtils.GuiRect( 5, 153, 312, 52 ), string.Empty, new GUIStyle( "box_2_empty" ) );
				GUI.color = prev_color;
			}
			s_relative_sensitivity = GUI.HorizontalSlider( PlatformUtils.GuiRect( 185, 167, 120, 22 ), s_relative_sensitivity, 1, s_relative_sensitivity_max );
			if( globals.s_debug )
				globals.ShadowTextSmall( PlatformUtils.GuiRect( 185, 197, 120, 32 ), s_relative_sensitivity.ToString( "f2" ), new Color( 2, 2, 2, 1 ), eTextAlign.TA_CENTER );
		} else if( s_controlls_type == 3 ){
			globals.ShadowTextSmall( PlatformUtils.GuiRect( 5, 153, 170, 50 ), "Joypad sensitivity", new Color( 2, 2, 2, 1 ), eTextAlign.TA_CENTER );
			s_joypad_sensitivity = GUI.HorizontalSlider( PlatformUtils.GuiRect( 185, 167, 120, 22 ), s_joypad_sensitivity, 0.5f, 1.5f );
		}
		else if( globals.s_sony_xperia && m_button_ix >= 4 && m_button_ix < 6 )
			m_button_ix = 3;
		
		if( PlatformUtils.IsPerformanceOptionAvailable() ){
			GUI.Box( PlatformUtils.GuiRect( 0, 244, 320, 56 ), string.Empty, new GUIStyle( "box_2_gray_75" ) );
			// Graphic quality
			if( GUIMy.ButtonStatic( PlatformUtils.GuiRect( 0, 246, 158, 50 ), "Performance /\nBattery", "button_small" ) ){
				m_menu_type = eSettingsMenuType.SMT_QUALITY;
				// Returning skips drawing the rest of the main page for this frame once a sub-page
				// is chosen.
				return;
			}
			// Buttons Layout
			if( GUIMy.ButtonStatic( PlatformUtils.GuiRect( 162, 246, 158, 50 ), "Buttons\nLayout", "button_small" ) ){
				m_menu_type = eSettingsMenuType.SMT_BUTTON_LAYOUT;
				return;
			}
		} else {
			// Buttons Layout
			GUI.Box( PlatformUtils.GuiRect( 0, 244, 320, 56 ), string.Empty, new GUIStyle( "box_2_gray_75" ) );
			if( GUIMy.ButtonStatic( PlatformUtils.GuiRect( 40, 246, 240, 50 ), "Buttons Layout", "button_small" ) ){
				m_menu_type = eSettingsMenuType.SMT_BUTTON_LAYOUT;
				return;
			}
		} 
		// audio
		GUI.Box( PlatformUtils.GuiRect( 0, 303, 320, 114 ), string.Empty, new GUIStyle( "box_2_gray_75" ) );
		globals.ShadowTextSmall( PlatformUtils.GuiRect( 5, 311, 170, 50 ), "Music volume", new Color( 2, 2, 2, 1 ), eTextAlign.TA_CENTER );
		// Same press/release preview as on the standalone page, with arrow-key steps of 0.1 added
		// for the s_sony_xperia focus.
		if( Input.GetMouseButtonDown( 0 ) ){
			m_prev_music_volume = s_music_volume;
			m_prev_sound_volume = s_sound_volume;
		}
		
		float prev_volume = s_music_volume;
		
		if( globals.s_sony_xperia && m_button_ix == 6 ){
			if( m_gui_my.GetKeyDown( KeyCode.LeftArrow ) ) s_music_volume = Mathf.Clamp( s_music_volume - 0.1f, 0, 1 );
			else if( m_gui_my.GetKeyDown( KeyCode.RightArrow ) ) s_music_volume = Mathf.Clamp( s_music_volume + 0.1f, 0, 1 );
			// When focus moves this frame, the highlight box is not drawn until the next frame.
			if( m_gui_my.GetKeyDown( KeyCode.DownArrow ) ) m_button_ix = 7;
			else if( m_gui_my.GetKeyDown( KeyCode.UpArrow ) ) m_button_ix = 5;
			else {
				Color prev_color = GUI.color;
				GUI.color = blink_color;
				GUI.Box( PlatformUtils.GuiRect( 5, 310, 312, 52 ), string.Empty, new GUIStyle( "box_2_empty" ) );
				GUI.color = prev_color;
			}
		}
		
		s_music_volume = GUI.HorizontalSlider( PlatformUtils.GuiRect( 185, 325, 120, 22 ), s_music_volume, 0, 1 );
		if( prev_volume != s_music_volume && m_music )
			SetMusicVolume( s_music_volume );
		
		globals.ShadowTextSmall( PlatformUtils.GuiRect( 5, 361, 170, 50 ), "Effects volume", new Color( 2, 2, 2, 1 ), eTextAlign.TA_CENTER );
		prev_volume = s_sound_volume;
		
		if( globals.s_sony_xperia && m_button_ix == 7 ){
			if( m_gui_my.GetKeyDown( KeyCode.LeftArrow ) ) s_sound_volume = Mathf.Clamp( s_sound_volume - 0.1f, 0, 1 );
			else if( m_gui_my.GetKeyDown( KeyCode.RightArrow ) ) s_sound_volume = Mathf.Clamp( s_sound_volume + 0.1f, 0, 1 );
			if( m_gui_my.GetKeyDown( KeyCode.UpArrow ) ) m_button_ix = 6;
			else {
				Color prev_color = GUI.color;
				GUI.color = blink_color;
				GUI.Box( PlatformUtils.GuiRect( 5, 360, 312, 52 ), string.Empty, new GUIStyle( "box_2_empty" ) );
				GUI.color = prev_color;
			}
		}
		
		s_sound_volume = GUI.HorizontalSlider( PlatformUtils.GuiRect( 185, 375, 120, 22 ), s_sound_volume, 0, 1 );
		if( prev_volume != s_sound_volume )
			ApplySoundVolume();
		
		if( Input.GetMouseButtonUp( 0 ) ){
			if( m_prev_sound_volume != s_sound_volume && button_sound )
				button_sound.Play();
		}
		
		// Back
		if( m_gui_my.ButtonCancel( PlatformUtils.GuiRect( 40, 425, 240, 50 ), "Back", globals.s_chinese_version? "button" : "button_small" ) ) {
			m_menu_type = eSettingsMenuType.SMT_MAIN;
			
			// Controls are pushed to player_controller before being stored, so they take effect
			// without reloading prefs.
			player_controller.SetControllsType( s_controlls_type );
			PlayerPrefs.SetInt( "controlls_type", s_controlls_type );
			player_controller.SetControllsZeroPos( s_controls_zero_pos );
			PlayerPrefs.SetFloat( "controlls_zero_pos", s_controls_zero_pos );
			player_controller.SetControllsSensitivity( s_tilt_sensitivity );
			PlayerPrefs.SetFloat( "controlls_sensitivity", s_tilt_sensitivity );
			
			PlayerPrefs.SetFloat( "relative_sensitivity", s_relative_sensitivity );
			PlayerPrefs.SetFloat( "joypad_sensitivity", s_joypad_sensitivity );
			PlayerPrefs.SetFloat( "music_volume", s_music_volume );
			PlayerPrefs.SetFloat( "sound_volume", s_sound_volume );
			SendMessage( "OnLeaveSettings" );
		}
		} // else
	}
	
	/// <summary>
	/// Pushes the control values to player_controller and writes controls, button layout and
	/// volumes to PlayerPrefs. Does nothing until an instance has registered.
	/// </summary>
	public static void SaveState(){
		if( !s_instance ) return;
		player_controller.SetControllsType( s_controlls_type );
		PlayerPrefs.SetInt( "controlls_type", s_controlls_type );
		player_controller.SetControllsZeroPos( s_controls_zero_pos );
		PlayerPrefs.SetFloat( "controlls_zero_pos", s_controls_zero_pos );
		player_controller.SetControllsSensitivity( s_tilt_sensitivity );
		PlayerPrefs.SetFloat( "controlls_sensitivity", s_tilt_sensitivity );
		PlayerPrefs.SetFloat( "relative_sensitivity", s_relative_sensitivity );
		
		PlayerPrefs.SetFloat( "joypad_sensitivity", s_joypad_sensitivity );
		PlayerPrefs.SetInt( PlatformUtils.IsLandscape()? "buttons_layout_landscape" : "buttons_layout", s_buttons_layout );
		PlayerPrefs.SetFloat( "music_volume", s_music_volume );
		PlayerPrefs.SetFloat( "sound_volume", s_sound_volume );
	}
	
	/// <summary>
	/// Null when no instance exists or no music source was found.
	/// </summary>
	public static AudioSource GetMusic(){ return s_instance? s_instance.m_music : null; }
	
	public static void SetMusic( AudioSource _music ){ if( s_instance ) s_instance.m_music = _music; }
	
	public static float GetMusicVolume(){ return s_music_volume; }
	
	/// <summary>
	/// Only effects follow this, since AwakeInit sets the music source to ignore listener volume.
	/// Example: sound 0.5 gives 0.7*0.5 = 0.35.
	/// </summary>
	public static void ApplySoundVolume(){ AudioListener.volume = s_volume_ratio * s_sound_volume; } 
		
	public static void SetMusicVolume( float _volume ){ if( s_instance ) s_instance.SetMusicVolumeInternal( _volume ); }
	
	/// <summary>
	/// The slider value scales the authored volume: slider 0.5 with an original of 0.8 gives 0.4.
	/// Both distances are set to 20000.
	/// </summary>
	void SetMusicVolumeInternal( float _volume ){
		if( m_music ){
			m_music.volume = _volume * m_original_music_volume;
			m_music.minDistance = 20000;
			m_music.maxDistance = 20000;
		}
	}
	
	public static void SetOriginalMusicVolume( float _orig_volume ){ if( s_instance ) s_instance.m_original_music_volume = _orig_volume; }
	
	/// <summary>
	/// Only acts where the performance option is offered; the frame rate is 30 for low and 60
	/// otherwise, and the chosen QualityManager setting is stored.
	/// </summary>
	public virtual void ApplyQualitySettings(){
		if( PlatformUtils.IsPerformanceOptionAvailable() ){
			if( s_quality == eQuality.QUALITY_LOW )
				Application.targetFrameRate = 30;
			else
				Application.targetFrameRate = 60;
			// The mission's QualityManager applies its entry for this quality: low, the lowest Android class.
			QualityManager.s_settings_quality = s_quality == eQuality.QUALITY_LOW ? QualityPlatform.Android_1 : QualityPlatform.Android_4;
			PlayerPrefs.SetInt( "s_settings_quality", (int)QualityManager.s_settings_quality );
		}
	}
	
	/// <summary>
	/// Anchors the music timeline: the given time corresponds to the camera's current z, and
	/// ResyncMusic extrapolates from this point.
	/// </summary>
	public static void SetMusicTime( float _music_time ){
		s_music_start_time = _music_time;
		s_music_start_pos_z = camera_movement.s_camera_transform.position.z;
	}
	
	/// <summary>
	/// Seeks the music to where it should be for the camera's position, then always plays it if
	/// present and restores the effects volume.
	/// </summary>
	public static void ResyncMusic(){
		// Seeks only when the clip has a length and the camera runs within 0.1 of its default
		// speed, since the time is derived from distance divided by speed.
		if( GetMusic() && GetMusic().clip && GetMusic().clip.length > 0 && Mathf.Abs( camera_movement.s_speed - camera_movement.s_default_speed ) < 0.1f ){
			if( camera_movement.s_camera_transform.position.z - player_controller.cam_start_position.z > 1.0f || globals.s_debug || s_music_start_time >= 0 ){
				// Mutes effects during the seek; ApplySoundVolume at the end restores them.
				AudioListener.volume = 0;
				float new_time = 0;
				// Time is the anchor time plus distance travelled since the anchor divided by
				// speed, wrapped to the clip. Example: anchor 10 s, 50 units at speed 10, and a
				// 120 s clip give 15 s. Without an anchor, the distance is measured from the
				// camera start position.
				if( s_music_start_time >= 0 )
					new_time = Mathf.Max( 0, ( s_music_start_time + (camera_movement.s_camera_transform.position.z - s_music_start_pos_z ) / camera_movement.s_speed ) % GetMusic().clip.length );
				else new_time = Mathf.Max( 0, ( camera_movement.s_camera_transform.position.z - player_controller.cam_start_position.z ) / camera_movement.s_speed % GetMusic().clip.length );
				
				if( globals.s_debug ){
					int new_time_int = (int)new_time;
					print( "MUSIC RESYNC - Time: " + Mathf.Ceil( new_time_int / 60 ) + ":" + ( new_time_int % 60 ).ToString( "d2" ) );
				}
				GetMusic().time = new_time;
			}
		}
		if( GetMusic() )
			GetMusic().Play();
		ApplySoundVolume();
	}
	
	/// <summary>
	/// Deletes the stored settings and several other stored player keys, but only in debug builds;
	/// the statics are not reset here.
	/// </summary>
	public static void  ClearSettings(){
		if( !globals.s_debug ) return;
		
		PlayerPrefs.DeleteKey( "controlls_type" );
		PlayerPrefs.DeleteKey( "controlls_zero_pos" );
		PlayerPrefs.DeleteKey( "controlls_sensitivity" );
		PlayerPrefs.DeleteKey( "relative_sensitivity" );
		PlayerPrefs.DeleteKey( "joypad_sensitivity" );
		PlayerPrefs.DeleteKey( "keyboard_sensitivity" );
		PlayerPrefs.DeleteKey( "music_volume" );
		PlayerPrefs.DeleteKey( "sound_volume" );
		PlayerPrefs.DeleteKey( "buttons_layout" );
		PlayerPrefs.DeleteKey( "buttons_layout_landscape" );
		PlayerPrefs.DeleteKey( "bomb_btn_visible" );
		
		PlayerPrefs.DeleteKey( "tutorial_views_cnt" );
		PlayerPrefs.DeleteKey( "rate_this_app_done" );
		PlayerPrefs.DeleteKey( "finished_game_was_shown" );
		PlayerPrefs.DeleteKey( "VersionCode" );
		PlayerPrefs.DeleteKey( "selected_plane" );
		PlayerPrefs.DeleteKey( "selected_plane" + globals.s_game_mode_sufix[ 1 ] );
		PlayerPrefs.DeleteKey( "last_selected_plane" );
		PlayerPrefs.DeleteKey( "PlayerNameOnline" );
		PlayerPrefs.DeleteKey( "lanvora_device_id" );
		PlayerPrefs.DeleteKey( "bomb_damage_inc_a" );
		PlayerPrefs.DeleteKey( "bomb_damage_inc_d" );
	}
	
	/// <summary>
	/// Reads the layout key for the current orientation and falls back to layout 2 when that key is
	/// missing.
	/// </summary>
	public static void ReadButtonsLayout(){
		if( PlatformUtils.IsLandscape() )
			if( PlayerPrefs.HasKey( "buttons_layout_landscape" ) )
				s_buttons_layout = PlayerPrefs.GetInt( "buttons_layout_landscape" );
			else s_buttons_layout = 2;
		else
			if( PlayerPrefs.HasKey( "buttons_layout" ) )
				s_buttons_layout = PlayerPrefs.GetInt( "buttons_layout" );
			else s_buttons_layout = 2;
	}
}
