using System.Collections;
using UnityEngine;
using System.IO;
using System;

#if UNITY_ANDROID
using CodeStage.AntiCheat.ObscuredTypes;
#endif

public partial class PlatformUtils : MonoBehaviour
{
	private const int NAVIGATIONHIDDEN_UNDEFINED = 0; //android.content.res.Configuration.NAVIGATIONHIDDEN_UNDEFINED
	private const int NAVIGATIONHIDDEN_NO = 1; //android.content.res.Configuration.NAVIGATIONHIDDEN_NO
	private const int NAVIGATIONHIDDEN_YES = 2; //android.content.res.Configuration.NAVIGATIONHIDDEN_YES

	private static Vector2 s_touch_began_pos = Vector2.zero;
	private static int s_touch_began_finger_id = -1;
	private static int s_locked_finger_id = -1;
	private static int s_moving_finger_id = -1;
	private static int s_touch_began_from_weapon_button_finger_id = -1;
	private static Vector2 s_moving_touch_pos = new Vector2 (160, 20);
	private static float s_double_tap_timer = 0;
	private static bool s_double_tap = false;
	private static bool s_second_tap = false;
	private static int s_double_tap_finger_id = -1;
	//2nd touch pad
	private static Vector2 s_touch_2_began_pos = Vector2.zero;
	private static int s_touch_2_began_finger_id = -1;
	private static int s_moving_2_finger_id = -1;
	private static Vector2 s_moving_2_touch_pos = new Vector2 (160, 20);
	private static float s_weapon_button_size_sq = 50 * 50;

	private static bool s_is_ipad_resolved = false;
	private static bool s_is_ipad = false;

	private static float s_inv_320 = 1.0f / 320.0f;

	private static int s_gui_max_size_x = 320;
	private static bool s_gui_max_size_x_resolved = false;
	private static float s_gui_offset_y = 0;
	
	private static bool s_secondary_touch_pad_visible = false;

	private static string s_device_id = string.Empty;
	private static string s_package_name = string.Empty;

	public static bool s_has_spen = false;

	public static bool IsStandalone()
	{
		return false;
	}

	public static bool IsPortraitLandscapeChangeAllowed()
	{
		return true;
	}

	public static bool IsPerformanceOptionAvailable()
	{
		return true;
	}

	public static bool IsOnlineScoreAvailable()
	{
		return true;
	}

	public static bool IsIPhoneOrIPad()
	{
		return false;
	}

	public static bool IsIPhone()
	{
		return false;
	}

	public static bool IsLandscape()
	{
		return Screen.width > Screen.height;
	}

	public static int GetScreenWidth()
	{
		return Screen.width;
	}

	public static int GetScreenHeight()
	{
		return Screen.height;
	}

	public static bool IsiPad()
	{
		if (!s_is_ipad_resolved) {
			s_is_ipad = (Screen.width > 600 && 
		             Mathf.Abs((1.0f * Screen.width) / Screen.height - 0.75f) < 0.01f);
			s_is_ipad_resolved = true;
		}
		return s_is_ipad;
	}

	public static void InitByResolutionAndOrientation()
	{
		s_is_ipad_resolved = false;
	}

	public static bool IsAndroid()
	{
		return true;
	}

	public static int GetGuiMaxSizeX()
	{
		if (s_gui_max_size_x_resolved) {
			return s_gui_max_size_x;
		}
		s_gui_max_size_x = GetScreenWidth();
		if (IsLandscape()) {
			s_gui_max_size_x = GetScreenHeight() * 320 / 480;
		} else if (IsAndroid()) {
			// Screen.width > 512 
			if (GetScreenWidth() > 512) {
				s_gui_max_size_x = Mathf.Max(512, 
				                              GetScreenWidth() * 512 / 768);
			} else {
				s_gui_max_size_x = Mathf.Min(
					GetScreenHeight() * 320 / 480,
					GetScreenWidth());
			}
		} else if (IsiPad()) {
			s_gui_max_size_x = Mathf.Max(512, 
			                              GetScreenWidth() * 512 / 768);
		}
		s_gui_max_size_x_resolved = true;
		return s_gui_max_size_x;
	}

	public static void SetWideGui(bool _wide) {
		if (_wide) {
			s_gui_max_size_x = Mathf.Min(
				GetScreenHeight() * 320 / 480,
				GetScreenWidth() * 320 / 480 * 9 / 16);
			s_gui_max_size_x_resolved = true;
		} else {
			s_gui_max_size_x_resolved = false;
			GetGuiMaxSizeX();
		}
	}

	public static bool IsGuiScaled() {
		return GetScreenWidth() != GetGuiMaxSizeX();
	}

	public static bool GuiAdsOffset() {
		s_gui_offset_y = 0;
		float y = GuiRect(0, 0, 1, 1).y;
		if (y < GetScreenHeight() * 0.045f) {
			return false;
		}
		s_gui_offset_y = GetScreenHeight() * 0.045f;
		return true;
	}

	public static void SetGuiOffsetY(float _offset_y) {
		s_gui_offset_y = _offset_y;
	}

	public static void GuiAdsOffsetReset() {
		s_gui_offset_y = 0;
	}

	//480 x 320
	public static Rect GuiRect(Rect _rect) {
		return GuiRect(_rect.x, _rect.y, _rect.width, _rect.height);
	}

	//480 x 320
	public static Rect GuiRect(float _x, float _y, float _width, float _height) {
		float mx = GetGuiMaxSizeX();
		float my = 1.5f * mx;
		float scale_fac = mx * s_inv_320;
		float ox = (GetScreenWidth() - mx) * 0.5f;
		float oy = (GetScreenHeight() - my) * 0.5f + s_gui_offset_y;
		return new Rect(ox + _x * scale_fac, oy + _y * scale_fac, 
		                _width * scale_fac, _height * scale_fac);
	}

	public static Rect GuiRectWide(float _x, float _y, float _width, float _height) {
		float mx =  Mathf.Min(GetScreenHeight() * 320 / 480,
			                  GetScreenWidth() * 320 / 480 * 9 / 16);
		float my = 1.5f * mx;
		float scale_fac = mx * s_inv_320;
		float ox = (GetScreenWidth() - 16.0f * my / 9.0f) * 0.5f;
		float oy = (GetScreenHeight() - my) * 0.5f + s_gui_offset_y;
		return new Rect(ox + _x * scale_fac, oy + _y * scale_fac, 
		                _width * scale_fac, _height * scale_fac);
	}

	public static float GetGuiInvYPos(float _y) {
		float mx = GetGuiMaxSizeX();
		float my = 1.5f * mx;
		float scale_fac = mx * s_inv_320;
		float oy = (GetScreenHeight() - my) * 0.5f;
		float y = _y * GetScreenHeight() / 480.0f;
		return (y - oy) / scale_fac;
	}

	public static float GetGuiInvYPosWide(float _y) {
		float mx =  Mathf.Min(GetScreenHeight() * 320 / 480,
		                      GetScreenWidth() * 320 / 480 * 9 / 16);
		float my = 1.5f * mx;
		float scale_fac = mx * s_inv_320;
		float oy = (Mathf.Min(GetScreenHeight(), 
		                      GetScreenWidth() * 9 / 16.0f) - my) * 0.5f;
		float y = _y * Mathf.Min(GetScreenHeight(), 
		                         GetScreenWidth() * 9 / 16.0f) / 480.0f; 
		return (y - oy) / scale_fac;
	}

	/**
	 * NS = NotScaleSizeAndPos 
	 */
	public static Rect GuiRectNS(float _x, float _y, float _width, float _height) {
		float mx = GetGuiMaxSizeX();
		float my = 1.5f * mx;
		float scale_fac = mx * s_inv_320;
		if (scale_fac < 1) {
			return GuiRect(_x, _y, _width, _height);
		}
		float ox = (GetScreenWidth() - mx) * 0.5f;
		float oy = (GetScreenHeight() - my) * 0.5f + s_gui_offset_y;
		return new Rect(ox + _x * scale_fac + _width * 0.5f * (scale_fac - 1), 
		                oy + _y * scale_fac + _height * 0.5f * (scale_fac - 1),
		                _width, _height);
	}

	public static Rect GuiRectFull() {
		return new Rect(0, 0, GetScreenWidth(), GetScreenHeight());
	}
	
	//480 x 320
	public static Rect GuiRectFullY(float _x, float _y, float _width, float _height) {
		float mx = GetGuiMaxSizeX();
		float my = GetScreenHeight() * 320 / 480;
		float scale_fac_x = mx * s_inv_320;
		float scale_fac_y = my * s_inv_320;
		float ox = (GetScreenWidth() - mx) * 0.5f;
		float oy = 0 + s_gui_offset_y;
		return new Rect(ox + _x * scale_fac_x, 
		                oy + _y * scale_fac_y, 
		                _width * scale_fac_x, _height * scale_fac_x);
	}

	public static void EnableScreenSaver(bool _enable)
	{
		Screen.sleepTimeout = _enable ? SleepTimeout.SystemSetting : SleepTimeout.NeverSleep;
	}

	public static void SetGameObjectStatic(GameObject game_obj, bool _static)
	{
		game_obj.isStatic = _static;
	}

	public static bool GetAccelerationInput(ref Vector3 _acc_input)
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			_acc_input = Input.acceleration;
			return true;
		}
		return false;
	}
	
	public static void FileWriteAllBytes(string file_path, byte[] bytes_data) {
		File.WriteAllBytes(file_path, bytes_data);
	}

	public static bool GetTouchBegan()
	{
		if (Application.platform == RuntimePlatform.Android) 
		{
			return s_touch_began_finger_id != -1;
		}
		return false;
	}

	public static bool GetTouchBeganFromWeaponButton()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer || //iphone
		    Application.platform == RuntimePlatform.Android)
		{
			return s_touch_began_from_weapon_button_finger_id != -1;
		}
		return false;
	}

	public static bool GetTouchLocked()
	{
		if ((Application.platform == RuntimePlatform.IPhonePlayer || //iphone
		     Application.platform == RuntimePlatform.Android) &&
		    s_touch_began_finger_id != -1 &&
		    s_touch_began_finger_id == s_locked_finger_id)
		{
			return true;
		}
		return false;
	}

	public static void UpdateTouches()
	{
		s_touch_began_finger_id = -1;
		s_touch_began_from_weapon_button_finger_id = -1;
		if (Application.platform == RuntimePlatform.IPhonePlayer || //iphone
		    Application.platform == RuntimePlatform.Android) 
		{
			s_double_tap = false;
			s_second_tap = false;
			int count = Input.touchCount;
			if (count == 0) {
				s_moving_finger_id = -1;
				s_locked_finger_id = -1;
			}
	        for (int i = 0; i < count; ++i)
	        {
	            Touch touch = Input.GetTouch(i);
	            if (touch.phase == TouchPhase.Began)
				{
					if (s_double_tap_timer < 0.5f &&
					    touch.fingerId == s_double_tap_finger_id) {
						s_double_tap = true;
					}
					if (s_moving_finger_id != -1 &&
					    touch.fingerId != s_moving_finger_id &&
					    touch.fingerId != s_locked_finger_id) {
						s_second_tap = true;
					}
					if (s_touch_began_finger_id == -1) {
						s_touch_began_pos = touch.position;
				        s_touch_began_finger_id = touch.fingerId;
						s_double_tap_finger_id  = touch.fingerId;
						if (s_double_tap_timer >= 0.5f) {
							s_double_tap_timer = 0;
						}
		            }
		        }
	            if (touch.fingerId == s_locked_finger_id)
				{
					if (touch.phase == TouchPhase.Ended ||
				        touch.phase == TouchPhase.Canceled ||
				        (
				         touch.phase == TouchPhase.Moved &&
				         (touch.position - s_touch_began_pos).sqrMagnitude > 
				         s_weapon_button_size_sq)) {
						
						if (s_touch_began_finger_id == -1 &&
						    s_moving_finger_id == -1 &&
						    count == 1 &&
						    touch.phase == TouchPhase.Moved) {
							s_touch_began_pos = touch.position;
							s_touch_began_from_weapon_button_finger_id = 
								touch.fingerId;
						}
			            s_locked_finger_id = -1;
		            }
		        }
	        }
			s_double_tap_timer += Time.unscaledDeltaTime;
		} else {
			s_locked_finger_id = -1;
			if (Input.GetMouseButtonDown(0)) {
				s_touch_began_pos = Input.mousePosition;
			}
		}
	}

	public static void UpdateMovingTouch()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer || //iphone
		    Application.platform == RuntimePlatform.Android) 
		{
			int count = Input.touchCount;
			for (int i = 0; i < count; ++i)
			{
				Touch touch = Input.GetTouch(i);
				if (s_moving_finger_id == -1 &&
				    touch.phase != TouchPhase.Ended &&
				    touch.phase != TouchPhase.Canceled &&
				    touch.fingerId != s_locked_finger_id) {
					s_moving_finger_id = touch.fingerId;
				}
				if (touch.fingerId == s_moving_finger_id)
				{
					if (touch.phase == TouchPhase.Ended ||
					    touch.phase == TouchPhase.Canceled) {
						s_moving_finger_id = -1;
					} else {
						s_moving_touch_pos = touch.position;
					}
					break;
				}
			}
		} else {
			s_moving_touch_pos = Input.mousePosition;
		}
	}

	public static int GetTouchFingerId()
	{
		if (Application.platform == RuntimePlatform.Android) 
		{
			return s_moving_finger_id;
		}
		return -1;
	}

	public static void ClearDoubleTapTimer()
	{
		s_double_tap_timer = 1;
	}

	public static Vector2 GetMovingTouchPos()
	{
		return s_moving_touch_pos;
	}

	public static Vector2 GetMoving2TouchPos()
	{
		return s_moving_2_touch_pos;
	}

	public static void LockFingerId()
	{
		s_locked_finger_id = UICamera.currentTouchID;
		s_second_tap = false;
	}

	public static Vector2 GetBeganTouchPos()
	{
		return s_touch_began_pos;
	}

	public static int GetLockedFingerId()
	{
		return s_locked_finger_id;
	}

	public static Vector2 GetBegan2TouchPos()
	{
		return s_touch_2_began_pos;
	}

	public static void TouchInternalReset()
	{
		s_touch_began_pos = Vector2.zero;
		s_touch_began_finger_id = -1;
		s_touch_began_from_weapon_button_finger_id = -1;
		s_locked_finger_id = -1;
		s_moving_finger_id = -1;
		s_double_tap_timer = 0;
		s_double_tap = false;
		s_double_tap_finger_id = -1;
		s_second_tap = false;
		//2nd touch pad
		s_touch_2_began_pos = Vector2.zero;
		s_touch_2_began_finger_id = -1;
		s_moving_2_finger_id = -1;
	}

	public static void InitTouch()
	{
		TouchInternalReset();
		s_moving_touch_pos = new Vector2 (GetScreenWidth() * 0.5f, GetScreenHeight() * 0.2f);
		s_moving_2_touch_pos = s_moving_touch_pos;
		if (IsIPhone()) {
			s_weapon_button_size_sq = GetScreenWidth() * 30.0f / 320.0f;
			s_weapon_button_size_sq *= s_weapon_button_size_sq;
		}
	}

	public static bool TouchCompilerWarning()
	{
		return s_touch_began_finger_id == -1 && 
				s_moving_finger_id == -1 && 
				s_locked_finger_id == -1 && 
				s_touch_began_from_weapon_button_finger_id == -1 && 
				s_double_tap_timer == 0 && s_double_tap && 
				s_double_tap_finger_id == -1 && 
				//2nd touch pad
				s_touch_2_began_finger_id == -1 && 
				s_moving_2_finger_id == -1 &&
				s_second_tap;
	}

	public static bool IsSecondaryTouchPadVisible()
	{
		return s_secondary_touch_pad_visible;
	}

	public static bool GetSecondaryTouchJoypadLeft(ref Vector3 _joypad_pos)
	{
		if (Application.platform == RuntimePlatform.Android) 
		{
			int count = AndroidInput.touchCountSecondary;
			for (int i = 0; i < count; ++i)
			{
				Touch touch = AndroidInput.GetSecondaryTouch(i);
				if (touch.phase == TouchPhase.Ended ||
				    touch.phase == TouchPhase.Canceled) {
					continue;
				}
				if (touch.position.x < 450) {
					_joypad_pos.x = (Mathf.Min(touch.position.x, 360) - 180) / 180.0f;
					_joypad_pos.y = 0;
					_joypad_pos.z = -((touch.position.y) - 180) / 180.0f;
					if (_joypad_pos.sqrMagnitude > 1.0f) {
						_joypad_pos.Normalize();
					}
					//joypad scale
					_joypad_pos *= 1.7f;
					return true;
				}
			}
			Vector3 tempVec;
			tempVec.x = Input.GetAxisRaw("Horizontal");
			tempVec.y = 0;
			tempVec.z = Input.GetAxisRaw("Vertical");
			if (Mathf.Abs(tempVec.x) > 0.01 ||
			    Mathf.Abs(tempVec.z) > 0.01) {
				if (tempVec.sqrMagnitude > 1.0f) {
					tempVec.Normalize();
				}
				_joypad_pos = tempVec;
				return true;
			}
		}
		return false;
	}

	public static IEnumerator CheckSecondaryTouchPad()
	{
		if (Application.platform == RuntimePlatform.Android && 
		    AndroidInput.secondaryTouchEnabled) {
			AndroidJavaObject currentConfig = null;
			using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
    			AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");
    			currentConfig = activity.Call<AndroidJavaObject>("getResources").Call<AndroidJavaObject>("getConfiguration");
			}
			while (true) {
				int nav = currentConfig.Get<int>("navigationHidden");
				s_secondary_touch_pad_visible = (nav == NAVIGATIONHIDDEN_NO);
				yield return new WaitForSeconds(1);
			}
		}
		yield break;
	}

	public static bool GetTouchDoubleTap()
	{
		if (Application.platform == RuntimePlatform.Android) 
		{
			return s_double_tap;
		}
		return false;
	}

	public static bool GetTouchSecondTap()
	{
		if (Application.platform == RuntimePlatform.Android) 
		{
			return s_second_tap;
		}
		return false;
	}

	public static void AdjustScreenOrientation()
	{
	}

	public static void StartActivityIndicator()
	{
		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
 		Handheld.StartActivityIndicator();
	}

	public static void StopActivityIndicator()
	{
		Handheld.StopActivityIndicator();
	}

	public static string GetDeviceID()
	{
		if (s_device_id == string.Empty) {
#if UNITY_ANDROID
			if (ObscuredPrefs.HasKey("lanvora_device_id")) {
				s_device_id = ObscuredPrefs.GetString("lanvora_device_id");
			} else{
				s_device_id = string.Empty;
				byte[] bytes = new byte[32];
				for (int i = 0; i < 16; ) {
					bytes[i] = (byte)UnityEngine.Random.Range(0, 255);
					s_device_id += bytes[i].ToString("X").PadLeft(2, '0');
					++i;
				}
				s_device_id = s_device_id.Substring(0, Mathf.Min(s_device_id.Length, 64));
				ObscuredPrefs.SetString("lanvora_device_id", s_device_id);
			}
#endif
		}
		return s_device_id;
	}

	public static string GetPackageName()
	{
		if (string.IsNullOrEmpty(s_package_name)) {
			s_package_name = "none";
#if UNITY_ANDROID
			AndroidJNI.AttachCurrentThread();
			using (AndroidJavaClass up1 = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject currentActivity1 = up1.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					s_package_name = currentActivity1.Call<string>("getPackageName");
				}
			}
#endif
		}
		return s_package_name;
	}

	public static void DetectSPen() {
		s_has_spen = false;
#if UNITY_ANDROID
		try
		{
			AndroidJNI.AttachCurrentThread();
			using (AndroidJavaClass up1 = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject currentActivity1 = up1.GetStatic<AndroidJavaObject>("currentActivity")) {
					AndroidJavaObject packageManager = currentActivity1.Call<AndroidJavaObject>("getPackageManager");
					if (packageManager != null) {
						s_has_spen = packageManager.Call<bool>("hasSystemFeature", 
							"com.sec.feature.spen_usp");
					}
				}
			}
		}
		catch (Exception)
		{
		}
#endif
	}
	
	public static bool DetectAndroidTV()
	{
		bool result = false;
		#if UNITY_ANDROID && !UNITY_EDITOR
		try {
			AndroidJNI.AttachCurrentThread();
			AndroidJavaClass up1 = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity1 = up1.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaClass upClass = new AndroidJavaClass("android.content.Context");
			AndroidJavaObject UI_MODE_SERVICE = upClass.GetStatic<AndroidJavaObject>("UI_MODE_SERVICE");
			AndroidJavaObject uimanager = currentActivity1.Call<AndroidJavaObject>("getSystemService", new object[]{UI_MODE_SERVICE});
			int currentModeType = uimanager.Call<int>("getCurrentModeType");
			AndroidJavaClass upClass2 = new AndroidJavaClass("android.content.res.Configuration");
			int uiModeTypeTv = upClass2.GetStatic<int>("UI_MODE_TYPE_TELEVISION");
			if (uiModeTypeTv == currentModeType) {
				result = true;
			} else {
				result = false;
			}
			return result;
		} catch (Exception) {
			return false;
		}
		#else
		return result;
		#endif
	}

	public static T GetComponentInParentMy<T>(Transform _trans) where T : Component
	{
		T t = _trans.gameObject.GetComponent<T>();
		if (t == null && _trans.parent != null) {
			return PlatformUtils.GetComponentInParentMy<T>(_trans.parent);
		}
		return t;
	}

	public static GameObject FindParentWithTag(GameObject _childObject, string _tag) 
	{
  		Transform t = _childObject.transform;
  		while (t.parent != null) {
    		if (t.parent.CompareTag(_tag)) {
      			return t.parent.gameObject;
    		}
    		t = t.parent;
  		}
  		return null;
	}

	public static GameObject FindChildWithTag(GameObject _go, string _tag) 
	{
		Transform[] allChildren = _go.GetComponentsInChildren<Transform>(true);
		for (int i = 0;i < allChildren.Length; ++i) {
			if (allChildren[i].CompareTag(_tag)) {
				return allChildren[i].gameObject;
			}
		}
		return null;
	}

	public static void OpenAndroidSettingsPage()
	{
#if !UNITY_EDITOR && UNITY_ANDROID
		try {
			using(AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri")) {
				AndroidJavaObject uri = 
						uriClass.CallStatic<AndroidJavaObject>("parse", 
						"package:com.TalroRen.AirAttack2f");
				using (AndroidJavaClass intentObj = new AndroidJavaClass("android.content.Intent")) {
					using(AndroidJavaObject intent = 
							new AndroidJavaObject(
							"android.content.Intent", 
							"android.settings.APPLICATION_DETAILS_SETTINGS", 
							uri))
					{
						using(AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
						{
							using(AndroidJavaObject currentActivity =  up.GetStatic<AndroidJavaObject>("currentActivity"))
							{
								currentActivity.Call("startActivity", intent);
							}
						}
					}
				}
			}
		}
		catch (Exception) {
		}
#endif
	}
}
