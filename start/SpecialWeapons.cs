// The player's special weapons and where they show: each kind of PlayerSpecialWeapon under the player, with the fields its code
// reads set to plain values, in the slot the code gives it; the weapon shop's slots and items for them; the mission HUD's
// slots, whose icons a tap fires (GuiHud.OnWeaponSlotClick).
// Active slots (weapons_active): 0 the bomb (a double tap drops it), 1 the plane's super cannon, 2-4 free for the shop; the
// shop's weapons (shield, ...) are shared by the planes, each one object under the player. The shield, the time warp,
// the tail gunner and the flamethrower fire for ammo (the rewards give the first three's, the shop's slot sells it).
using UnityEngine;

public static partial class Levels
{
	// Active slots the shop fills (slot 0 is the bomb's).
	const int ACTIVE_SLOTS = 5;

	// The player's special weapons (GuiShopWeapon finds each by its type in PlayerInventory, which collects them at its Awake).
	static void SpecialWeapons(player_controller controller)
	{
		GameObject player = controller.gameObject;
		PlayerInventory inventory = player.GetComponent<PlayerInventory>();
		inventory.ammo_info_list = new AmmoInfo[] {
			inventory.ammo_info_list[0],
			new AmmoInfo { weapon_type = eSpecialWeaponType.SW_SHIELD },
		};

		// The shield: player_invulnerable keeps hits off for attack_time seconds, while each plane's "shield" object shows.
		PlayerSpecialWeapon shield = ShopWeapon<PlayerSpecialWeaponShield>(player, "weapon_shield", eSpecialWeaponType.SW_SHIELD, eWeaponSlotType.WST_ACTIVE, "Shield", 300);
		shield.ammo = eSpecialWeaponType.SW_SHIELD;
		shield.player_invulnerable = true;
		shield.attack_time = 5f;
		foreach (PlayerPlaneModel model in controller.plane_models_list)
		{
			model.shield = Child(model.gameObject, "shield");
			PlayerSpecialWeapon[] slots = new PlayerSpecialWeapon[ACTIVE_SLOTS];
			model.weapons_active.CopyTo(slots, 0);
			model.weapons_active = slots;
		}
	}

	// A weapon the shop sells: not owned (upgrade -1) until bought, three upgrades named after it.
	static T ShopWeapon<T>(GameObject player, string name, eSpecialWeaponType type, eWeaponSlotType slot, string item, int price) where T : PlayerSpecialWeapon
	{
		T weapon = Child(player, name).AddComponent<T>();
		weapon.weapon_type = type;
		weapon.slot_type = slot;
		weapon.max_upgrade = 2;
		weapon.upgrade_info = new PlayerWeaponUpgradeInfo[3];
		for (int i = 0; i < 3; i++)
			weapon.upgrade_info[i] = UpgradeInfo(Child(weapon.gameObject, "upgrade_" + i), item + " " + (i + 1), price * (i + 1));
		return weapon;
	}

	// The weapon shop's active slots 1-4 (Select picks one, BuyAmmo buys its weapon's ammo: GuiShop shows the button while the
	// selected slot's weapon fires for ammo) and its weapons.
	static void WeaponShopSlots(GameObject page, GuiShop shop)
	{
		for (int i = 1; i < ACTIVE_SLOTS; i++)
		{
			GuiShopWeaponSlot slot = Child(page, "ActiveWeaponSlot" + i).AddComponent<GuiShopWeaponSlot>();
			slot.weapon_slot_type = eWeaponSlotType.WST_ACTIVE;
			slot.slot_ix = i;
			slot.upgrade_label = MenuLabel(slot.gameObject, "Upgrade", "");
			slot.item_name_1 = MenuLabel(slot.gameObject, "Name", "");
			MenuButton(slot.gameObject, "Select", slot, "OnWeaponSlotEnter");
		}
		shop.buy_ammo_button = MenuButton(page, "BuyAmmo", shop, "OnBuyItem");
		ShieldItem(page);
	}

	// The HUD's health, its weapon slots 1-4 (an icon with its ammo or upgrade; a tap fires it) and the main weapon's icon
	// (shown with two main weapons; a tap switches).
	static void HudWeaponSlots(GuiHud hud)
	{
		hud.health_label = ScreenLabel(hud.gameObject, "Health", "");
		hud.weapon_slot_sprites = new UISprite[ACTIVE_SLOTS];
		hud.weapon_slot_labels = new UILabel[ACTIVE_SLOTS];
		for (int i = 1; i < ACTIVE_SLOTS; i++)
		{
			hud.weapon_slot_sprites[i] = HudSlot(hud, "Slot" + i);
			hud.weapon_slot_labels[i] = ScreenLabel(hud.weapon_slot_sprites[i].gameObject, "Count", "");
		}
		hud.main_weapon_sprite = HudSlot(hud, "MainWeapon");
	}

	static UISprite HudSlot(GuiHud hud, string name)
	{
		UISprite sprite = ScreenWidget<UISprite>(hud.gameObject, name);
		sprite.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(hud, "OnWeaponSlotClick"));
		sprite.gameObject.SetActive(false);
		return sprite;
	}
}
