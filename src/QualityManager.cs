/*
 * Picks a per-platform visual quality preset, adjusts it for the current difficulty and pushes the
 * result into the scene's RenderSettingsMy. It also handles the screen resolution scale and the
 * target frame rate. Awake registers the instance, reads the saved platform choice from
 * PlayerPrefs unless InitQuality has already done so, and then calls ApplyQuality. InitQuality is
 * static and guarded by s_quality_initialized, so it runs once; it picks a Unity quality level
 * from the GLES version, screen size and memory. Resolution scaling uses the static ratio index
 * and the original screen size, which is captured on first use.
 */
using UnityEngine;
using System;
using UnityScript.Lang;
using Boo.Lang;
using Object = UnityEngine.Object;

[Serializable]
[ExecuteInEditMode()]
public class QualityManager : MonoBehaviour
{
    public QualityPlatform editor_platform;
    public eDifficulty difficulty_preview;
    public VisualVariantInfo dif_medium;
    public VisualVariantInfo dif_hard;
    public QualityInfo[] quality_list;
    /// <summary>
    /// Holds a copy of the last difficulty-adjusted quality that ApplyQuality pushed to the render
    /// settings.
    /// </summary>
    private QualityInfo m_last_quality;
    private bool m_editor_first_time_set;
    private eDifficulty m_last_difficulty_preview;
    [NonSerialized]
    public static QualityManager s_instance;
    [NonSerialized]
    private static bool s_quality_initialized;
    [NonSerialized]
    public static float[] s_screen_res_ratios = new float[] { 1.0f, 0.75f, 0.5f };
    [NonSerialized]
    public static int s_screen_orig_max;
    [NonSerialized]
    public static int s_screen_orig_min;
    [NonSerialized]
    public static QualityPlatform s_settings_quality = QualityPlatform.Android_4;
    [NonSerialized]
    public static int s_screen_res_ratio_ix;

    public QualityManager()
    {
        editor_platform = QualityPlatform.PC_Mac;
        difficulty_preview = eDifficulty.EASY;
        dif_medium = new VisualVariantInfo();
        dif_hard = new VisualVariantInfo();
        m_last_quality = new QualityInfo();
        m_editor_first_time_set = true;
        m_last_difficulty_preview = eDifficulty.EASY;
    }

    public virtual void  Awake()
    {
        s_instance = this;

        // The guard avoids reloading the value if InitQuality already read it from PlayerPrefs.
        if (!s_quality_initialized)
            s_settings_quality = (QualityPlatform)PlayerPrefs.GetInt("s_settings_quality", (int)s_settings_quality);

        ApplyQuality();
    }

    public static void ClearStaticData()
    {
        s_instance = null;
    }

    public virtual void  ApplyQuality()
    {
        // An empty list returns without applying any quality or render settings.
        if (quality_list.Length == 0)
            return;

        QualityPlatform target_quality = QualityPlatform.PC_Mac;
        target_quality = s_settings_quality;

        // The fallback chains step down only while no entry exists for the current platform:
        // Android_5 to Android_1, and iPad3, iPad2, iPhone4S, iPhone4, then iPad5Air. For example,
        // a saved Android_5 with only an Android_3 entry goes 5 to 4 to 3 and stops there.
        if (target_quality == QualityPlatform.Android_5 && GetPlatformQualityInfo(target_quality) == null)
            target_quality = QualityPlatform.Android_4;

        if (target_quality == QualityPlatform.Android_4 && GetPlatformQualityInfo(target_quality) == null)
            target_quality = QualityPlatform.Android_3;

        if (target_quality == QualityPlatform.Android_3 && GetPlatformQualityInfo(target_quality) == null)
            target_quality = QualityPlatform.Android_2;

        if (target_quality == QualityPlatform.Android_2 && GetPlatformQualityInfo(target_quality) == null)
            target_quality = QualityPlatform.Android_1;

        if (target_quality == QualityPlatform.iPad3 && GetPlatformQualityInfo(target_quality) == null)
            target_quality = QualityPlatform.iPad2;

        if (target_quality == QualityPlatform.iPad2 && GetPlatformQualityInfo(target_quality) == null)
            target_quality = QualityPlatform.iPhone4S;

        if (target_quality == QualityPlatform.iPhone4S && GetPlatformQualityInfo(target_quality) == null)
            target_quality = QualityPlatform.iPhone4;

        if (target_quality == QualityPlatform.iPhone4 && GetPlatformQualityInfo(target_quality) == null)
            target_quality = QualityPlatform.iPad5Air;

        // If the chain still ends on a missing entry, PC_Mac is used. If that is missing too,
        // nothing is applied.
        QualityInfo q_info = GetPlatformQualityInfo(target_quality);
        if (q_info == null)
            q_info = GetPlatformQualityInfo(QualityPlatform.PC_Mac);

        if (q_info != null)
        {
            q_info.ApplyQuality();

            //-- extra: apply difficulty presets
            RenderSettingsMy render_settings = (RenderSettingsMy)FindObjectOfType(typeof(RenderSettingsMy));
            if (render_settings)
            {
                bool apply_preset = false;

                // The difficulty comes from globals.s_difficulty, so apply_preset is always true
                // here.
                m_last_difficulty_preview = (eDifficulty)globals.s_difficulty;
                apply_preset = true;

                if (apply_preset)
                {
                    // The variant is applied to a copy, so UpdateByVisualVariantInfo is never
                    // called on the quality_list entry itself. EASY applies no variant.
                    QualityInfo q_info_copy = new QualityInfo();
                    q_info_copy.CopyFrom(q_info);
                    if (m_last_difficulty_preview == eDifficulty.MEDIUM)
                        q_info_copy.UpdateByVisualVariantInfo(dif_medium);
                    else if (m_last_difficulty_preview == eDifficulty.HARD)
                        q_info_copy.UpdateByVisualVariantInfo(dif_hard);

                    m_last_quality.CopyFrom(q_info_copy);
                    render_settings.UpdateByQuality(q_info_copy);
                }
            }
        }
    }

    /// <summary>
    /// A linear scan that returns the first entry with a matching platform, so any later duplicates
    /// are ignored.
    /// </summary>
    public virtual QualityInfo GetPlatformQualityInfo(QualityPlatform _platform_type)
    {
        int i = 0;
        while (i < quality_list.Length)
        {
            if (quality_list[i].platform_type == _platform_type)
                return quality_list[i];
            ++i;
        }
        return null;
    }

    public static bool SetQualityLevel(string _quality_name)
    {
        string[] names = QualitySettings.names;
        int i = 0;
        while (i < names.Length)
        {
            // The comparison ignores case, and the first matching level wins. Passing true also
            // applies the expensive quality changes.
            if (String.Compare(names[i], _quality_name, true) == 0)
            {
                Debug.Log("SetQualityLevel: " + _quality_name);
                QualitySettings.SetQualityLevel(i, true);
                return true;
            }
            ++i;
        }
        Debug.Log("SetQualityLevel NOT FOUND: " + _quality_name);
        return false;
    }

    public static void InitQuality()
    {
        if (s_quality_initialized)
            return;

        s_quality_initialized = true;

        s_settings_quality = (QualityPlatform)PlayerPrefs.GetInt("s_settings_quality", (int)s_settings_quality);

        // In debug mode the frame rate saved by SetNextTargetFPS is used, defaulting to 60.
        if (globals.s_debug)
            Application.targetFrameRate = PlayerPrefs.GetInt("s_screen_target_fps", 60);
        else
            Application.targetFrameRate = 60;

        // The longer side of the screen, whatever the orientation.
        int max_res = Mathf.Max(PlatformUtils.GetScreenHeight(), PlatformUtils.GetScreenWidth());

        // some initialization based on rendering parameters and device specs
        if (RenderSettingsMy.IsGLES3())
        {
            // GLSL 3.0 devices
            if (max_res <= 1280 || (SystemInfo.systemMemorySize >= 500 && SystemInfo.systemMemorySize <= 1100))
                QualitySettings.currentLevel = QualityLevel.Fast;
            else
                QualitySettings.currentLevel = QualityLevel.Simple;

            // Large, dense screens start at ratio index 1. For example, a 2560-pixel long side at
            // more than 500 dpi becomes 1920.
            if (max_res >= 2000 && Screen.dpi > 500)
            {
                SetScreenResolutionFromRatio(1);
            }
        }
        else
        {
            // GLSL 2.0 devices
            if (max_res <= 480)
                QualitySettings.currentLevel = QualityLevel.Fast;
            else
                QualitySettings.currentLevel = QualityLevel.Simple;
        }

    }

    public static void SetNextScreenResolution()
    {
        int new_res_ix = s_screen_res_ratio_ix;
        new_res_ix++;
        // The index cycles 0, 1, 2, 0.
        if (new_res_ix >= s_screen_res_ratios.Length)
            new_res_ix = 0;


        SetScreenResolutionFromRatio(new_res_ix);

        // Saves the index actually applied, which may differ from the one requested.
        PlayerPrefs.SetInt("s_screen_res_ratio_ix", s_screen_res_ratio_ix);
    }

    public static void SetScreenResolutionFromRatio(int _new_screen_res_ratio_ix)
    {
        // The original size is captured once, before any scaling, so every ratio scales from the
        // true screen size rather than compounding.
        if (s_screen_orig_max == 0)
        {
            s_screen_orig_max = !PlatformUtils.IsLandscape() ? Screen.height : Screen.width;
            s_screen_orig_min = !PlatformUtils.IsLandscape() ? Screen.width : Screen.height;
        }

        // An out-of-range index is ignored, leaving both the index and the resolution unchanged.
        if (_new_screen_res_ratio_ix >= 0 && _new_screen_res_ratio_ix < s_screen_res_ratios.Length)
        {
            s_screen_res_ratio_ix = _new_screen_res_ratio_ix;
            // The casts truncate. For example, 2560x1440 at 0.5 gives 1280x720.
            int new_max_res = (int)(s_screen_orig_max * GetScreenResolutionRatio());
            int new_min_res = (int)(s_screen_orig_min * GetScreenResolutionRatio());
            if (PlatformUtils.IsLandscape())
                Screen.SetResolution(new_max_res, new_min_res, true);
            else
                Screen.SetResolution(new_min_res, new_max_res, true);
        }
    }

    public static float GetScreenResolutionRatio()
    {
        return s_screen_res_ratios[s_screen_res_ratio_ix];
    }

    public static void SetNextTargetFPS()
    {
        // Any rate other than 30, including the default 60, switches to 30. The saved value is
        // read by InitQuality only in debug mode.
        if (Application.targetFrameRate == 30)
            Application.targetFrameRate = 60;
        else
            Application.targetFrameRate = 30;

        PlayerPrefs.SetInt("s_screen_target_fps", Application.targetFrameRate);
    }

    public virtual void Main()
    {
    }
}
