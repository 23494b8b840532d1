using UnityEngine;
using System;
using Billing;

/// <summary>
/// One item of the store: what it costs (in-game currency, or real money through the app store
/// when currency_type is CT_RMB) and the rewards it gives.
/// </summary>
[Serializable]
public class BillingItem : MonoBehaviour
{
	public BillingItemType billing_item_type = BillingItemType.BIT_NONE;
	public CurrencyType currency_type = CurrencyType.CT_COINS;
	public int price = 0;
	public RewardsPackage rewards = new RewardsPackage();
	public string description = string.Empty;
	/// <summary>
	/// The product's id in the app store, for real-money items.
	/// </summary>
	public string product_id = string.Empty;
	/// <summary>
	/// The redeem code id that gives this item; empty for none.
	/// </summary>
	public string redeem_code_id = string.Empty;

	/// <summary>
	/// Real-money prices come from the store (empty while it is not reachable); others are the
	/// amount of the in-game currency.
	/// </summary>
	public virtual string GetLocalizedPriceString()
	{
		if (currency_type == CurrencyType.CT_RMB)
			return BillingService.GetLocalizedPrice(product_id);
		return price.ToString();
	}

	public virtual int GetFirstRewardAmount()
	{
		return rewards != null ? rewards.GetFirstRewardAmount() : 0;
	}

	public virtual string GetDescription()
	{
		return description;
	}

	/// <summary>
	/// Not when all its lasting rewards are owned; for in-game currency, only with enough of it; a
	/// day's reward only while the menu's daily check found one due.
	/// </summary>
	public virtual bool CanBuy()
	{
		if (BillingSystem.HasAllPersistentRewards(billing_item_type))
			return false;
		if (BillingSystem.IsDailyReward(billing_item_type))
			return BillingSystem.s_daily_reward_due;
		if (currency_type == CurrencyType.CT_NONE || currency_type == CurrencyType.CT_RMB)
			return true;
		return PlayerInventory.GetCurrency(currency_type) >= price;
	}
}
