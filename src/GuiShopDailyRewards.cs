/*
 * Daily reward calendar page on top of GuiShopGeneric. PrepareItems compares each item's day
 * number with the player's current reward day to colour the item's sprite and to pick today's
 * item. OnNextButtonClick buys that item when buying is enabled and then opens the
 * GMP_SPECIAL_BACK page.
 */
using UnityEngine;
using System;

[System.Serializable]
public class GuiShopDailyRewards : GuiShopGeneric {

  public Color color_today       = new Color(0f, 1.0f, 0f, 1.0f);
  public Color color_days_passed = new Color(0f, 0.75f, 0f, 1.0f);

  public override void PrepareItems() {

    m_selected_item = null;

    if(m_items != null && m_items.Length > 0) {
      for (int i = 0; i < m_items.Length; i++) {

        // The calendar day is the billing type value minus BIT_DAILY_REWARD_1. For example,
        // BIT_DAILY_REWARD_4 gives day 3. The item for today becomes the one bought on Next.
        int calendar_day = (int)m_items[i].billing_item_type - (int)BillingItemType.BIT_DAILY_REWARD_1;

        if (calendar_day == PlayerInventory.s_daily_reward_day) {
          m_selected_item = m_items[i];
        }

        UISprite calendar_day_main_sprite = (UISprite)m_items[i].GetComponent( typeof( UISprite ) );

        // With reward day 2, days 0 and 1 get the darker green, day 2 the bright green, and later
        // days white.
        if (calendar_day_main_sprite) {
          calendar_day_main_sprite.color = calendar_day < PlayerInventory.s_daily_reward_day
          ? color_days_passed
          : (calendar_day == PlayerInventory.s_daily_reward_day ? color_today : Color.white);
        }

      }
    }

  }

  public override void OnNextButtonClick() {

    // When no day matched, nothing is bought, but the page still changes.
    if (m_buy_enabled && m_selected_item != null) {
      m_selected_item.BuyItem();
    }

    GuiMainMenu.ActivateMenuPage(eGuiMenuPageType.GMP_SPECIAL_BACK);

  }

}
