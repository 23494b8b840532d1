/*
 * Event points shop page that waits for downloaded game data before it allows buying. PrepareItems
 * resets the selection, hides the buy button and shows a waiting panel. Update then polls every
 * frame until loading has finished and the data is downloaded, applies prices, enables the buy and
 * Next buttons, refreshes the screen and hides the panel.
 */
using UnityEngine;
using System;
using VelvoNia.Objects;
using VelvoNia.Wrappers;
using VelvoNia;
using VelvoNia.Helpers;

[System.Serializable]
public class GuiShopEventPoints : GuiShopGeneric {

  private bool items_prepared = false;
  public UIPanel waitingPanel;

  public override void PrepareItems() {
    items_prepared = false;
    m_selected_item = null;
    BuyButtonActivate(false);
    waitingPanel.gameObject.SetActive(true);
  }

  public virtual void Update() {
    // items_prepared makes this body run once per PrepareItems. If the data never arrives, the
    // buttons stay disabled and the panel stays up.
    if (!items_prepared && !GameDataWrapper.DataLoading && GameDataWrapper.DataDownloaded) {
      items_prepared = true;

      if (m_items != null && m_items.Length > 0) {
        for (int i = 0; i < m_items.Length; i++) {
          // Each item is looked up by the name of its billing type. A match has its Price value
          // converted to an integer and copied onto the billing item; an item with no match keeps
          // its current price and is logged.
          string currentEbt = m_items[i].billing_item_type.ToString();
          GameDataItem obj = GameDataWrapper.GetItem(currentEbt);
          if (obj != null) {
            BillingSystem.GetItem(m_items[i].billing_item_type).price = Convert.ToInt32((obj.Values)["Price"]);
          }

          else {
            Logger.LogInfo(currentEbt + "  .......................................................");
          }
        }
      }

      BuyButtonActivate(true);
      if (GuiMainMenu.s_instance) {
        GuiMainMenu.s_instance.EnableNextButton(true);
      }
      UpdateGui();

      waitingPanel.gameObject.SetActive(false);
    }
  }

  public override void OnNextButtonClick() {

    if (m_buy_enabled && m_selected_item!= null) {
      m_selected_item.BuyItem();
    }

    GuiMainMenu.ActivateMenuPage(eGuiMenuPageType.GMP_SPECIAL_BACK);

  }

}
