using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The in-mission HUD: score, coins and health, the weapon slot icons (a tap on one fires its
/// weapon; each shows its ammo or upgrade and takes no tap while the weapon cannot fire), the
/// achievement popup, the loading cover shown while a mission ends, and the touch button layout. Its static Plane* calls drive the
/// plane selection page, in the menu or in the mission.
/// </summary>
[Serializable]
public class GuiHud : MonoBehaviour
{
	[NonSerialized]
	public static GuiHud s_instance = null;

	/// <summary>
	/// SetGuiWeapon slot number of the main weapon icon.
	/// </summary>
	public const int MAIN_WEAPON_SLOT = 666;

	public UILabel score_label;
	public UILabel coins_label;
	public UISprite main_weapon_sprite;
	/// <summary>
	/// Icons of the active weapon slots 0..4.
	/// </summary>
	public UISprite[] weapon_slot_sprites;
	/// <summary>
	/// Per active slot, its weapon's ammo or upgrade.
	/// </summary>
	public UILabel[] weapon_slot_labels;
	public UILabel health_label;
	public GameObject weapon_selection_dynamic_root;
	public GameObject achievement_root;
	public UILabel achievement_label;
	public float achievement_show_time = 3f;
	public GameObject loading_root;
	/// <summary>
	/// One button root per layout, indexed by gui_settings.s_buttons_layout; that one is shown.
	/// </summary>
	public GameObject[] buttons_layout_roots;

	PlayerSpecialWeapon[] m_slot_weapons = new PlayerSpecialWeapon[5];
	PlayerSpecialWeapon m_main_weapon;

	public virtual void Awake()
	{
		s_instance = this;
		if (achievement_root)
			achievement_root.SetActive(false);
		if (loading_root)
			loading_root.SetActive(false);
	}

	public virtual void Start()
	{
		UpdateButtonsLayout();
		UpdateGuiInternal();
	}

	public virtual void OnDestroy()
	{
		if (s_instance == this)
			s_instance = null;
	}

	public virtual void Update()
	{
		if (player_controller.s_score_need_update)
			UpdateGuiInternal();
	}

	//---------------------------------------------------------------------
	public static void UpdateGui()
	{
		if (s_instance)
			s_instance.UpdateGuiInternal();
	}

	public virtual void UpdateGuiInternal()
	{
		if (score_label)
			score_label.text = ((int)globals.s_player_score).ToString();
		if (coins_label)
			coins_label.text = PlayerInventory.GetCoins().ToString();
		if (health_label && player_controller.s_instance)
			health_label.text = Mathf.CeilToInt(player_controller.s_instance.health).ToString();
		SetWeaponSprite(main_weapon_sprite, m_main_weapon);
		if (weapon_slot_sprites != null)
			for (int i = 0; i < weapon_slot_sprites.Length && i < m_slot_weapons.Length; i++)
				SetWeaponSprite(weapon_slot_sprites[i], m_slot_weapons[i]);
		if (weapon_slot_labels != null)
			for (int i = 0; i < weapon_slot_labels.Length && i < m_slot_weapons.Length; i++)
				if (weapon_slot_labels[i] && m_slot_weapons[i])
					weapon_slot_labels[i].text = Mathf.Max(0, m_slot_weapons[i].GetUpgradeOrAmmo()).ToString();
	}

	/// <summary>
	/// A tap on a slot's icon (its UIButton) fires the slot's weapon as the slot's key does; the
	/// main weapon's icon switches the main weapon.
	/// </summary>
	public virtual void OnWeaponSlotClick()
	{
		GameObject tapped = UIButton.current ? UIButton.current.gameObject : null;
		if (!tapped)
			return;
		if (main_weapon_sprite && tapped == main_weapon_sprite.gameObject)
			InputMy.TapSpecialWeaponSlot(eWeaponSlotInput.WSI_WEAPON_1_2);
		// Slot 0 is the bomb's, which a double tap drops; slot i takes key i.
		else if (weapon_slot_sprites != null)
			for (int i = 1; i < weapon_slot_sprites.Length; i++)
				if (weapon_slot_sprites[i] && tapped == weapon_slot_sprites[i].gameObject)
					InputMy.TapSpecialWeaponSlot((eWeaponSlotInput)(i - 1));
	}

	/// <summary>
	/// Shows _weapon's icon in the slot (MAIN_WEAPON_SLOT for the main weapon); null empties it.
	/// </summary>
	public virtual void SetGuiWeapon(int _slot, PlayerSpecialWeapon _weapon)
	{
		if (_slot == MAIN_WEAPON_SLOT)
		{
			m_main_weapon = _weapon;
			SetWeaponSprite(main_weapon_sprite, _weapon);
		}
		else if (_slot >= 0 && _slot < m_slot_weapons.Length)
		{
			m_slot_weapons[_slot] = _weapon;
			if (weapon_slot_sprites != null && _slot < weapon_slot_sprites.Length)
				SetWeaponSprite(weapon_slot_sprites[_slot], _weapon);
		}
	}

	void SetWeaponSprite(UISprite _sprite, PlayerSpecialWeapon _weapon)
	{
		if (!_sprite)
			return;
		UISprite weapon_sprite = _weapon ? _weapon.GetUISprite() : null;
		if (weapon_sprite)
		{
			_sprite.atlas = weapon_sprite.atlas;
			_sprite.spriteName = weapon_sprite.spriteName;
		}
		_sprite.gameObject.SetActive(_weapon != null);
		UIButton button = _sprite.GetComponent<UIButton>();
		if (button && _weapon)
			button.isEnabled = _weapon.IsActivable();
	}

	public static void HideWeaponSelectionDynamic()
	{
		if (s_instance && s_instance.weapon_selection_dynamic_root)
			s_instance.weapon_selection_dynamic_root.SetActive(false);
	}

	/// <summary>
	/// Shows the achievement's name for achievement_show_time seconds of real time.
	/// </summary>
	public virtual IEnumerator ShowAchievement(Achievement _achievement)
	{
		if (!achievement_root || !_achievement)
			yield break;
		if (achievement_label)
			achievement_label.text = _achievement.short_name;
		achievement_root.SetActive(true);
		float start_time = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - start_time < achievement_show_time)
			yield return null;
		achievement_root.SetActive(false);
	}

	public static void ShowLoading()
	{
		if (s_instance && s_instance.loading_root)
			s_instance.loading_root.SetActive(true);
	}

	public virtual void UpdateButtonsLayout()
	{
		if (buttons_layout_roots == null || buttons_layout_roots.Length == 0)
			return;
		int layout = Mathf.Clamp(gui_settings.s_buttons_layout, 0, buttons_layout_roots.Length - 1);
		for (int i = 0; i < buttons_layout_roots.Length; i++)
			if (buttons_layout_roots[i])
				buttons_layout_roots[i].SetActive(i == layout);
	}

	//---------------------------------------------------------------------
	static GuiPlaneSelection FindPlaneSelection()
	{
		return (GuiPlaneSelection)FindObjectOfType(typeof(GuiPlaneSelection));
	}

	public static void PlaneSelectionUpdateGui()
	{
		GuiPlaneSelection plane_selection = FindPlaneSelection();
		if (plane_selection && plane_selection.gameObject.activeInHierarchy)
			plane_selection.UpdateGui();
	}

	/// <summary>
	/// Puts the gamepad focus on buy for a plane not owned, else on the page's next (play) button.
	/// </summary>
	public static void PlaneSelectionSelectBuyPlayButton()
	{
		GuiPlaneSelection plane_selection = FindPlaneSelection();
		if (!plane_selection || !player_controller.s_instance)
			return;
		if (!player_controller.s_instance.GetActivePlaneModel().IsPurchased() && plane_selection.buy_button_root && plane_selection.buy_button_root.activeInHierarchy)
			UICamera.selectedObject = plane_selection.buy_button_root;
		else if (GuiMainMenu.s_instance && GuiMainMenu.s_instance.next_button)
			UICamera.selectedObject = GuiMainMenu.s_instance.next_button.gameObject;
	}

	public static void PlaneSelectionActivateMainWeapon()
	{
		GuiPlaneSelection plane_selection = FindPlaneSelection();
		if (plane_selection && plane_selection.gameObject.activeInHierarchy)
			plane_selection.ActivateMainWeapon();
	}
}
