/*
 * Holds one set of graphics quality options, with helpers to copy and compare them, turn off
 * listed objects, take the snow flag from a visual variant and draw toggles with the
 * immediate-mode GUI. CopyFrom and IsEqual cover the same fourteen settings and skip platform_type
 * and disable_objects, so after a.CopyFrom(b), a.IsEqual(b) is true. The GUI helpers share the
 * static row cursor s_gui_y_pos across all instances.
 */
using UnityEngine;

[System.Serializable]
public class QualityInfo
{
	public QualityPlatform  platform_type = QualityPlatform.iPhone4;

	public int      scene_lod = 0;
	public int      shader_lod_n = 601;

	public bool		use_specular = true;
	public bool		use_clouds = true;
	public bool 	use_street_refraction = false;
	public bool 	use_street_reflection = true;
	public bool 	use_thunder_lightning = false;
	public bool 	use_rain_splashes = false;
	public bool 	use_rain_falling = false;
	public bool	use_fog = false;
	public bool	use_snow = false;
	public bool use_dynamic_shadows = false;
	public int  shadow_map_size = 1024;
	public bool use_bloom = true;
	public GameObject[] disable_objects;

	/// <summary>
	/// Vertical position of the next GUI row; OnGuiQualitySettings resets it to 0 and each row
	/// moves it down by s_gui_row_height.
	/// </summary>
	[System.NonSerialized]
	public static int s_gui_y_pos = 0;

	[System.NonSerialized]
	public static int s_gui_row_height = 45;

	/// <summary>
	/// Only deactivates the listed objects; none of the flags are applied here.
	/// </summary>
	public virtual void ApplyQuality()
	{
		for(int i = 0; i < disable_objects.Length; i++)
		disable_objects[i].SetActive(false);
	}

	public virtual void CopyFrom(QualityInfo  _quality_info)
	{
		use_specular = _quality_info.use_specular;
		use_clouds = _quality_info.use_clouds;
		use_street_refraction = _quality_info.use_street_refraction;
		use_street_reflection = _quality_info.use_street_reflection;
		use_thunder_lightning = _quality_info.use_thunder_lightning;
		use_rain_splashes = _quality_info.use_rain_splashes;
		use_rain_falling = _quality_info.use_rain_falling;
		use_fog = _quality_info.use_fog;
		use_snow = _quality_info.use_snow;
		use_bloom = _quality_info.use_bloom;
		use_dynamic_shadows = _quality_info.use_dynamic_shadows;
		shadow_map_size = _quality_info.shadow_map_size;
		scene_lod = _quality_info.scene_lod;
		shader_lod_n = _quality_info.shader_lod_n;
	}

	public virtual bool IsEqual(QualityInfo  _quality_info)
	{
		if
		(
			use_specular == _quality_info.use_specular && 
			use_clouds == _quality_info.use_clouds && 
			use_street_refraction == _quality_info.use_street_refraction && 
			use_street_reflection == _quality_info.use_street_reflection && 
			use_thunder_lightning == _quality_info.use_thunder_lightning &&
			use_rain_splashes == _quality_info.use_rain_splashes && 
			use_rain_falling == _quality_info.use_rain_falling && 
			use_fog == _quality_info.use_fog &&
			use_snow == _quality_info.use_snow && 
			use_bloom == _quality_info.use_bloom &&
			shadow_map_size == _quality_info.shadow_map_size &&
			use_dynamic_shadows == _quality_info.use_dynamic_shadows && 
			scene_lod == _quality_info.scene_lod &&
			shader_lod_n == _quality_info.shader_lod_n
		)return true;

		return false;
	}

	/// <summary>
	/// Only the snow flag comes from the variant; other settings stay as they were.
	/// </summary>
	public virtual void UpdateByVisualVariantInfo(VisualVariantInfo  _variant_info)
	{
		use_snow = _variant_info.snow;
	}

	/// <summary>
	/// Draws one row: a box and a blank-text toggle in the left 50 units, the name as a label
	/// beside it, then advances the cursor; with the default height 45 the third row of a pass
	/// starts at y 90. Returns the toggle's state after this frame's input, which callers assign
	/// back.
	/// </summary>
	public virtual bool OnGuiQualityProperty(bool _property, string _property_name)
	{
		GUIMy.Rectangle(PlatformUtils.GuiRect(0, s_gui_y_pos, 50, s_gui_row_height));

		bool return_bool = GUI.Toggle(PlatformUtils.GuiRect(0, s_gui_y_pos, 50, s_gui_row_height), _property, " ");
		GUI.Label(PlatformUtils.GuiRect(50, s_gui_y_pos, 250, s_gui_row_height), _property_name);
		s_gui_y_pos += s_gui_row_height;

		return return_bool;
	}

	/// <summary>
	/// Offers ten of the flags; use_bloom, shadow_map_size and the two LOD values have no toggle
	/// here.
	/// </summary>
	public virtual void OnGuiQualitySettings()
	{
		s_gui_y_pos = 0;
		
		use_specular = OnGuiQualityProperty(use_specular, "Specular");
		use_clouds = OnGuiQualityProperty(use_clouds, "Clouds");
		use_street_reflection = OnGuiQualityProperty(use_street_reflection, "Reflection");
		use_street_refraction = OnGuiQualityProperty(use_street_refraction, "Refraction");
		use_thunder_lightning = OnGuiQualityProperty(use_thunder_lightning, "Thunder Lightning");
		use_rain_splashes = OnGuiQualityProperty(use_rain_splashes, "Rain splashes");
		use_rain_falling = OnGuiQualityProperty(use_rain_falling, "Rain falling");
		use_fog = OnGuiQualityProperty(use_fog, "Fog");
		use_snow = OnGuiQualityProperty(use_snow, "Snow");
		use_dynamic_shadows = OnGuiQualityProperty(use_dynamic_shadows, "Shadows");
	}

}
