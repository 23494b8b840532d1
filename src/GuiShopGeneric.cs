using UnityEngine;
using System;

/// <summary>
/// A shop page of GuiShopGenericItem children (daily rewards, event points): one item is selected
/// and the Next button buys it. Subclasses choose the items in PrepareItems and handle Next.
/// </summary>
[Serializable]
public class GuiShopGeneric : MonoBehaviour
{
	public UIButton buy_button;

	protected GuiShopGenericItem m_selected_item;
	protected GuiShopGenericItem[] m_items;
	protected bool m_buy_enabled;

	public virtual void Awake()
	{
		m_items = GetComponentsInChildren<GuiShopGenericItem>(true);
	}

	/// <summary>
	/// Each opening prepares the items again; buying is on when an item is selected and can be bought.
	/// </summary>
	public virtual void OnEnable()
	{
		if (m_items == null)
			m_items = GetComponentsInChildren<GuiShopGenericItem>(true);
		PrepareItems();
		BuyButtonActivate(m_selected_item && m_selected_item.CanBuy());
		UpdateGui();
	}

	public virtual void PrepareItems()
	{
		m_selected_item = null;
	}

	public virtual void OnNextButtonClick()
	{
		if (m_buy_enabled && m_selected_item)
			m_selected_item.BuyItem();
	}

	public virtual void BuyButtonActivate(bool _activate)
	{
		m_buy_enabled = _activate;
		if (buy_button)
			buy_button.isEnabled = _activate;
		if (GuiMainMenu.s_instance)
			GuiMainMenu.s_instance.EnableNextButton(_activate);
	}

	public virtual void OnSelectItem(GuiShopGenericItem _item)
	{
		m_selected_item = _item;
		if (m_items != null)
			for (int i = 0; i < m_items.Length; i++)
				m_items[i].SetChecked(m_items[i] == _item);
		BuyButtonActivate(_item && _item.CanBuy());
	}

	public virtual void UpdateGui()
	{
		if (m_items == null)
			return;
		for (int i = 0; i < m_items.Length; i++)
			m_items[i].UpdateGui();
	}
}
