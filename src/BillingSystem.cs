using UnityEngine;
using System;
using System.Collections.Generic;
using VelvoNia.Objects;
using VelvoNia.Wrappers;
using Billing;

/// <summary>
/// The store front: the BillingItems (its children, or the default list below when it has none)
/// found by BillingItemType, and buying them. In-game currency is taken from the inventory; real
/// money (CT_RMB) goes through the app store's billing service, whose answer decides: an unpaid
/// purchase gives nothing.
/// </summary>
[Serializable]
public class BillingSystem : MonoBehaviour
{
	[NonSerialized]
	public static BillingSystem s_instance = null;
	/// <summary>
	/// The real-money item whose purchase is waiting for the store's answer, or the item a redeem
	/// code gives.
	/// </summary>
	[NonSerialized]
	public static BillingItem s_billing_item = null;
	/// <summary>
	/// Set by the main menu's once-a-day check when a daily reward is due; taking it clears it.
	/// </summary>
	[NonSerialized]
	public static bool s_daily_reward_due = false;

	/// <summary>
	/// Set by GuiImportToDatabase: on enable the items' prices are sent to "Shop_Android".
	/// </summary>
	public bool UploadData;

	/// <summary>
	/// The menu's dialog shown while the store answers, and where a redeem code is typed.
	/// </summary>
	public GuiBillingDialog billing_dialog;
	/// <summary>
	/// The redeem code service of the build's channel; the base one takes the code in the billing dialog.
	/// </summary>
	[NonSerialized]
	public static RedeemCodeBase s_redeem_code = new RedeemCodeBase();

	BillingItem[] m_items;
	Action<bool> m_buy_callback;

	public virtual void Awake()
	{
		s_instance = this;
		s_redeem_code.InitializeApp();
		m_items = GetComponentsInChildren<BillingItem>(true);
		if (m_items.Length == 0)
			CreateDefaultItems();
	}

	public virtual void Start()
	{
		if (billing_dialog)
			billing_dialog.Init();
	}

	public virtual void OnEnable()
	{
		if (!UploadData || m_items == null)
			return;
		for (int i = 0; i < m_items.Length; i++)
		{
			GameDataItem item = new GameDataItem();
			item.Key = m_items[i].billing_item_type.ToString();
			item.Values["Price"] = m_items[i].price;
			item.Values["Currency"] = m_items[i].currency_type.ToString();
			GameDataWrapper.SaveItem("Shop_Android", item);
		}
	}

	public virtual void OnDestroy()
	{
		if (s_instance == this)
			s_instance = null;
	}

	//---------------------------------------------------------------------
	void AddItem(List<BillingItem> _items, BillingItemType _type, CurrencyType _currency, int _price, RewardType _reward_type, int _reward)
	{
		GameObject go = new GameObject(_type.ToString());
		go.transform.parent = transform;
		BillingItem item = (BillingItem)go.AddComponent(typeof(BillingItem));
		item.billing_item_type = _type;
		item.currency_type = _currency;
		item.price = _price;
		item.product_id = _currency == CurrencyType.CT_RMB ? _type.ToString().ToLower() : string.Empty;
		Reward reward = new Reward();
		reward.reward_type = _reward_type;
		reward.reward = _reward;
		item.rewards.rewards_list = new Reward[] { reward };
		item.description = _reward + " " + _reward_type.ToString().Substring(3);
		_items.Add(item);
	}

	/// <summary>
	/// The plainest store: coins for gems, gems and the full game for money, planes for coins,
	/// daily rewards for nothing, event prizes for event points.
	/// </summary>
	void CreateDefaultItems()
	{
		List<BillingItem> items = new List<BillingItem>();
		int[] coins_price = { 5, 10, 20, 50, 100, 200 };
		int[] coins = { 500, 1100, 2400, 6500, 14000, 30000 };
		int[] gems_price = { 6, 12, 30, 68, 128, 328 };
		int[] gems = { 10, 22, 60, 150, 300, 800 };
		for (int i = 0; i < 6; i++)
		{
			AddItem(items, BillingItemType.BIT_COINS_1 + i, CurrencyType.CT_GEMS, coins_price[i], RewardType.RT_COINS, coins[i]);
			AddItem(items, BillingItemType.BIT_GEMS_1 + i, CurrencyType.CT_RMB, gems_price[i], RewardType.RT_GEMS, gems[i]);
		}
		AddItem(items, BillingItemType.BIT_ACTIVATE_FULL_GAME, CurrencyType.CT_RMB, 12, RewardType.RT_FULL_GAME, 1);
		AddItem(items, BillingItemType.BIT_PAUSE_PACKAGE, CurrencyType.CT_RMB, 6, RewardType.RT_GEMS, 10);
		AddItem(items, BillingItemType.BIT_PACKAGE_1, CurrencyType.CT_RMB, 12, RewardType.RT_GEMS, 25);
		AddItem(items, BillingItemType.BIT_PACKAGE_2, CurrencyType.CT_RMB, 6, RewardType.RT_COINS, 3000);
		AddItem(items, BillingItemType.BIT_DOUBLE_COINS, CurrencyType.CT_RMB, 18, RewardType.RT_DOUBLE_COINS, 1);
		for (int i = 0; i < 7; i++)
			AddItem(items, BillingItemType.BIT_PLANE_CORSAIR + i, CurrencyType.CT_COINS, 5000 * (i + 1), RewardType.RT_PLANE_CORSAIR + i, 1);
		for (int i = 0; i < 10; i++)
			AddItem(items, BillingItemType.BIT_DAILY_REWARD_1 + i, CurrencyType.CT_NONE, 0, i % 7 == 6 ? RewardType.RT_GEMS : RewardType.RT_COINS, i % 7 == 6 ? 5 : 100 * (i + 1));
		for (int i = 0; i < 3; i++)
			AddItem(items, BillingItemType.BIT_EVENT_POINTS_PLANE_MODEL_1 + i, CurrencyType.CT_EVENT_POINTS, 50, RewardType.RT_PLANE_REAL_MODEL_1 + i, 1);
		AddItem(items, BillingItemType.BIT_EVENT_POINTS_SUPER_CANNON, CurrencyType.CT_EVENT_POINTS, 5, RewardType.RT_AMMO_SUPER_CANNON, 3);
		AddItem(items, BillingItemType.BIT_EVENT_POINTS_TAIL_GUNNER, CurrencyType.CT_EVENT_POINTS, 5, RewardType.RT_AMMO_TAIL_GUNNER, 3);
		AddItem(items, BillingItemType.BIT_EVENT_POINTS_SHIELD, CurrencyType.CT_EVENT_POINTS, 5, RewardType.RT_AMMO_SHIELD, 3);
		AddItem(items, BillingItemType.BIT_EVENT_POINTS_TIMEWARP, CurrencyType.CT_EVENT_POINTS, 5, RewardType.RT_AMMO_TIMEWARP, 3);
		AddItem(items, BillingItemType.BIT_EVENT_POINTS_GEMS, CurrencyType.CT_EVENT_POINTS, 10, RewardType.RT_GEMS, 5);
		AddItem(items, BillingItemType.BIT_EVENT_POINTS_ENERGY, CurrencyType.CT_EVENT_POINTS, 5, RewardType.RT_ENERGY, 5);
		m_items = items.ToArray();
	}

	//---------------------------------------------------------------------
	public static BillingItem GetItem(BillingItemType _type)
	{
		if (!s_instance || s_instance.m_items == null)
			return null;
		for (int i = 0; i < s_instance.m_items.Length; i++)
			if (s_instance.m_items[i] && s_instance.m_items[i].billing_item_type == _type)
				return s_instance.m_items[i];
		return null;
	}

	public virtual BillingItem FindItemByRedeemCodeId(string _redeem_code_id)
	{
		if (string.IsNullOrEmpty(_redeem_code_id) || m_items == null)
			return null;
		for (int i = 0; i < m_items.Length; i++)
			if (m_items[i] && m_items[i].redeem_code_id == _redeem_code_id)
				return m_items[i];
		return null;
	}

	public static bool IsDailyReward(BillingItemType _type)
	{
		return _type >= BillingItemType.BIT_DAILY_REWARD_1 && _type <= BillingItemType.BIT_DAILY_REWARD_31;
	}

	static bool IsPersistentReward(RewardType _reward_type)
	{
		return _reward_type == RewardType.RT_FULL_GAME || _reward_type == RewardType.RT_DOUBLE_COINS || _reward_type == RewardType.RT_NO_ADS
			|| (_reward_type >= RewardType.RT_PLANE_CORSAIR && _reward_type <= RewardType.RT_PLANE_B17);
	}

	/// <summary>
	/// True when the item's rewards are all lasting ones (planes, full game, double coins, no ads)
	/// and all are owned, so buying it again gives nothing.
	/// </summary>
	public static bool HasAllPersistentRewards(BillingItemType _type)
	{
		BillingItem item = GetItem(_type);
		if (!item || item.rewards == null || item.rewards.rewards_list == null || item.rewards.rewards_list.Length == 0)
			return false;
		for (int i = 0; i < item.rewards.rewards_list.Length; i++)
		{
			RewardType reward_type = item.rewards.rewards_list[i].reward_type;
			if (!IsPersistentReward(reward_type) || !Reward.HasPersistentReward(reward_type))
				return false;
		}
		return true;
	}

	//---------------------------------------------------------------------
	public static void BuyItem(BillingItemType _type)
	{
		BuyItem(_type, null);
	}

	/// <summary>
	/// _on_finished gets whether the item was bought. A real-money item waits for the store.
	/// </summary>
	public static void BuyItem(BillingItemType _type, Action<bool> _on_finished)
	{
		BillingItem item = GetItem(_type);
		if (!item || !item.CanBuy())
		{
			if (item && item.currency_type != CurrencyType.CT_NONE && !BillingSystem.HasAllPersistentRewards(_type))
				ShowNotEnoughCurrency(item.currency_type);
			if (_on_finished != null)
				_on_finished(false);
			return;
		}
		if (item.currency_type == CurrencyType.CT_RMB)
		{
			s_billing_item = item;
			s_instance.m_buy_callback = _on_finished;
			BillingService.Purchase(item.product_id, s_instance.OnStorePurchaseResult);
			return;
		}
		Analytics.OnBuyItem(_type.ToString(), 1, "Shop", item.price, item.currency_type.ToString());
		PlayerInventory.AddCurrency(item.currency_type, -item.price);
		GiveItem(item);
		if (IsDailyReward(_type))
			s_daily_reward_due = false;
		if (_on_finished != null)
			_on_finished(true);
	}

	static void ShowNotEnoughCurrency(CurrencyType _currency_type)
	{
		if (_currency_type == CurrencyType.CT_COINS)
			GuiMainMenu.ActivateMenuPage(eGuiMenuPageType.GMP_SHOP_NOT_ENOUGH_COINS);
		else if (_currency_type == CurrencyType.CT_GEMS)
			GuiMainMenu.ActivateMenuPage(eGuiMenuPageType.GMP_SHOP_NOT_ENOUGH_GEMS);
		else if (_currency_type == CurrencyType.CT_EVENT_POINTS)
			GuiMainMenu.ActivateMenuPage(eGuiMenuPageType.GMP_SHOP_EVENT_POINTS_NOT_ENOUGH_POINTS);
	}

	static void GiveItem(BillingItem _item)
	{
		if (_item.rewards != null)
			_item.rewards.ClaimRewardsPackage();
		if (PlayerInventory.s_instance)
			PlayerInventory.s_instance.SaveState();
		CloudPrefsWrapper.SaveItemsOnDevice();
	}

	void OnStorePurchaseResult(string _product_id, bool _paid)
	{
		FinishStorePurchase(_paid);
	}

	void FinishStorePurchase(bool _paid)
	{
		BillingItem item = s_billing_item;
		s_billing_item = null;
		Action<bool> callback = m_buy_callback;
		m_buy_callback = null;
		if (_paid && item)
			GiveItem(item);
		GuiBillingDialog.HideDialog();
		if (callback != null)
			callback(_paid && item);
	}

	//---------------------------------------------------------------------
	/// <summary>
	/// The device's purchase flow answers with a receipt ("0" when cancelled); the store verifies
	/// it for the waiting item.
	/// </summary>
	public virtual void OnBillingResult(string _result)
	{
		// With no purchase waiting (the dialog asked for a code), the dialog only closes.
		if (!s_billing_item)
		{
			GuiBillingDialog.HideDialog();
			return;
		}
		FinishStorePurchase(_result != "0" && BillingService.VerifyReceipt(s_billing_item.product_id, _result));
	}

	/// <summary>
	/// The menu's redeem code action: the billing dialog asks for the code.
	/// </summary>
	public static void DoRedeemCode()
	{
		GuiBillingDialog.ShowDialog();
		s_redeem_code.DoRedeemCode();
	}

	/// <summary>
	/// A redeem code gives the item that carries its id, once the store accepts the code.
	/// </summary>
	public virtual void OnRedeemCodeResult(string _result)
	{
		if (s_redeem_code.GetRedeemCodeResult(_result) == RedeemCodeResultType.RCRT_SUCCESS && BillingService.VerifyReceipt(s_billing_item.product_id, _result))
			GiveItem(s_billing_item);
		s_billing_item = null;
		GuiBillingDialog.HideDialog();
	}

	/// <summary>
	/// An activation code buys the full game once the redeem code service accepts it; the store
	/// verifies it like a receipt.
	/// </summary>
	public virtual void OnActivationCodeResult(string _result)
	{
		BillingItem item = GetItem(BillingItemType.BIT_ACTIVATE_FULL_GAME);
		if (item && s_redeem_code.GetActivationCodeResult(_result) == RedeemCodeResultType.RCRT_SUCCESS && BillingService.VerifyReceipt(item.product_id, _result))
			GiveItem(item);
		GuiBillingDialog.HideDialog();
	}

	/// <summary>
	/// A real-money coin pack of the store page (GuiShopCoins, whose Buy dims the screen and waits): the
	/// store is asked for its product; its answer lifts the dim, and the shop's refresh arms the pack's
	/// Buy again.
	/// </summary>
	public static void BuyCoins(GuiShopCoins _pack)
	{
		BillingService.Purchase(_pack.item_id.ToString(), (string _product_id, bool _paid) =>
		{
			if (_paid)
				PlayerInventory.AddCurrency(CurrencyType.CT_COINS, _pack.coins);
			GuiMessageBox.HideModalDimed();
			if (GuiShop.GetInstance())
				GuiShop.GetInstance().UpdateGui();
		});
	}

	/// <summary>
	/// Gives again the lasting rewards of every item the store reports as bought.
	/// </summary>
	public static void RestoreTransactions()
	{
		BillingService.RestorePurchases(OnRestored);
	}

	static void OnRestored(string[] _product_ids)
	{
		if (s_instance && s_instance.m_items != null)
			for (int p = 0; p < _product_ids.Length; p++)
				for (int i = 0; i < s_instance.m_items.Length; i++)
				{
					BillingItem item = s_instance.m_items[i];
					if (!item || item.product_id != _product_ids[p] || item.rewards == null || item.rewards.rewards_list == null)
						continue;
					for (int r = 0; r < item.rewards.rewards_list.Length; r++)
						if (IsPersistentReward(item.rewards.rewards_list[r].reward_type))
							item.rewards.rewards_list[r].ClaimReward();
				}
		GuiBillingDialog.HideDialog();
	}
}
