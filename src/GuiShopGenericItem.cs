/*
 * Shop entry for one billing item: shows its price, first reward amount, owned state and reward
 * slots, and starts purchase or restore flows. Awake binds child reward widgets to the item's
 * rewards, and Start fills the labels and collects child particle systems. Update advances those
 * particles while time is paused. A click hands the entry to the parent shop, and both coroutines
 * end with UpdateGui so the owned and buy views show the new state.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class GuiShopGenericItem : MonoBehaviour
{

	public BillingItemType billing_item_type = BillingItemType.BIT_NONE;

	public UILabel reward_amount_label;

	public UILabel price_label;

	public UISprite check_mark;

	public GameObject purchased_root;

	public GameObject buy_button_root;

	private bool m_buy_enabled;

	private bool m_checked;

	private GuiRewardItem[] m_rewards;

	private ParticleSystem[] m_particle_systems;

	public virtual void Awake()
	{
		m_rewards = base.GetComponentsInChildren<GuiRewardItem>();
		BillingItem billingItem = BillingSystem.GetItem(billing_item_type);
		// Each reward in the list goes to the first child widget whose reward_type matches it, or
		// whose type is RT_NONE and whose reward_ix equals the reward's position. For example,
		// with rewards [coins, gems], an RT_NONE widget with reward_ix 1 receives gems. The break
		// gives a reward at most one widget, and a reward with no matching widget is not shown.
		if (m_rewards != null && (bool)billingItem && billingItem.rewards != null && billingItem.rewards.rewards_list != null)
		{
			for (int rewardIndex = 0; rewardIndex < billingItem.rewards.rewards_list.Length; rewardIndex++)
			{
				Reward reward = billingItem.rewards.rewards_list[rewardIndex];
				for (int itemIndex = 0; itemIndex < m_rewards.Length; itemIndex++)
				{
					if (m_rewards[itemIndex].reward_type == RewardType.RT_NONE)
					{
						if (m_rewards[itemIndex].reward_ix == rewardIndex)
						{
							m_rewards[itemIndex].SetReward(reward);
							break;
						}
					}
					else if (m_rewards[itemIndex].reward_type == reward.reward_type)
					{
						m_rewards[itemIndex].SetReward(reward);
						break;
					}
				}
			}
		}
	}

	public virtual void Start()
	{
		UpdateGui();
		m_particle_systems = base.gameObject.GetComponentsInChildren<ParticleSystem>();
	}

	public virtual void UpdateGui()
	{
		if ((bool)price_label)
		{
			price_label.text = GetLocalizedPriceString();
		}
		if ((bool)purchased_root)
		{
			// The purchased and buy roots take opposite states. Once every persistent reward is
			// owned, the buy button is hidden.
			purchased_root.SetActive(BillingSystem.HasAllPersistentRewards(billing_item_type));
		}
		if ((bool)buy_button_root)
		{
			buy_button_root.SetActive(!BillingSystem.HasAllPersistentRewards(billing_item_type));
		}
		if ((bool)reward_amount_label)
		{
			reward_amount_label.text = GetFirstRewardAmount().ToString();
		}
		if ((bool)check_mark)
		{
			check_mark.gameObject.SetActive(m_checked);
		}
		if (m_rewards != null)
		{
			for (int i = 0; i < m_rewards.Length; i++)
			{
				m_rewards[i].UpdateGui();
			}
		}
	}

	public virtual void Update()
	{
		// With timeScale at 0, particles would freeze, so each system is stepped by real frame
		// time. It is stepped alone (not its children) and without a restart, because all child
		// systems are already in the array.
		if (Time.timeScale == 0f && m_particle_systems != null)
		{
			for (int i = 0; i < m_particle_systems.Length; i++)
			{
				ParticleSystem particleSystem = m_particle_systems[i];
				if ((bool)particleSystem)
				{
					particleSystem.Simulate(Time.unscaledDeltaTime, false, false);
				}
			}
		}
	}

	public virtual void OnClick()
	{
		// With no GuiShopGeneric ancestor the click does nothing.
		GuiShopGeneric componentInParent = (GuiShopGeneric)base.gameObject.GetComponentInParent(typeof(GuiShopGeneric));
		if ((bool)componentInParent)
		{
			componentInParent.OnSelectItem(this);
		}
	}

	public virtual int GetPrice()
	{
		BillingItem item = BillingSystem.GetItem(billing_item_type);
		return (!item) ? 0 : item.price;
	}

	public virtual string GetCurrencyName()
	{
		BillingItem item = BillingSystem.GetItem(billing_item_type);
		// Gives "RMB " only when the item exists and its currency is CT_RMB, otherwise a single
		// space.
		if (!RuntimeServices.ToBool(item ? ((object)(item.currency_type == CurrencyType.CT_RMB)) : ((object)(item))))
		{
			return " ";
		}
		return "RMB ";
	}

	public virtual CurrencyType GetCurrencyType()
	{
		BillingItem item = BillingSystem.GetItem(billing_item_type);
		return (!item) ? CurrencyType.CT_NONE : item.currency_type;
	}

	public virtual string GetLocalizedPriceString()
	{
		BillingItem item = BillingSystem.GetItem(billing_item_type);
		string text = ((!item) ? string.Empty : item.GetLocalizedPriceString());
		// An empty result, from a missing item or no localized price, is shown as "No internet".
		if (string.IsNullOrEmpty(text))
		{
			text = "No internet";
		}
		return text;
	}

	public virtual int GetFirstRewardAmount()
	{
		BillingItem item = BillingSystem.GetItem(billing_item_type);
		return (!item) ? 0 : item.GetFirstRewardAmount();
	}

	public virtual string GetDescription()
	{
		BillingItem item = BillingSystem.GetItem(billing_item_type);
		return ((!item) ? " " : item.GetDescription());
	}

	public virtual bool CanBuy()
	{
		BillingItem item = BillingSystem.GetItem(billing_item_type);
		return (bool)item && item.CanBuy();
	}

	public virtual void BuyItem()
	{
		StartCoroutine(BuyItemInternalCR());
	}

	private System.Collections.IEnumerator BuyItemInternalCR()
	{
		BillingItem bi = BillingSystem.GetItem(billing_item_type);
		// An RMB purchase with no s_billing_item set first shows the billing dialog and waits one
		// frame. The coroutine then waits for the dialog to close before refreshing.
		if ((bool)bi && bi.currency_type == CurrencyType.CT_RMB && BillingSystem.s_billing_item == null)
		{
			GuiBillingDialog.ShowDialog();
			yield return null;
		}
		BillingSystem.BuyItem(billing_item_type);
		while (GuiBillingDialog.IsActive())
		{
			yield return null;
		}
		UpdateGui();
	}

	public virtual void SetChecked(bool _checked)
	{
		m_checked = _checked;
		UpdateGui();
	}

	public virtual void RestoreTransactions()
	{
		StartCoroutine(RestoreTransactionsInternalCR());
	}

	private System.Collections.IEnumerator RestoreTransactionsInternalCR()
	{
		GuiBillingDialog.ShowDialog();
		yield return null;
		BillingSystem.RestoreTransactions();
		// Restore waits up to 10 seconds of unscaled time for the dialog to close, then shows it
		// again for at most 1 more second, then hides it. Unscaled time keeps both counts running
		// while the game is paused.
		float wait_time = 10f;
		while (GuiBillingDialog.IsActive() && wait_time > 0f)
		{
			wait_time -= Time.unscaledDeltaTime;
			yield return null;
		}
		wait_time = 1f;
		GuiBillingDialog.ShowDialog();
		while (GuiBillingDialog.IsActive() && wait_time > 0f)
		{
			wait_time -= Time.unscaledDeltaTime;
			yield return null;
		}
		GuiBillingDialog.HideDialog();
		UpdateGui();
	}
}
