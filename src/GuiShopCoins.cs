/*
 * Shows one coin pack. UpdateGui fills in the coin amount and price labels and enables the buy
 * button again. OnBuyCoins acts once per refresh: it hides the button and shows a dimmed modal
 * box.
 */
using UnityEngine;
using System;

[System.Serializable]
public class GuiShopCoins : MonoBehaviour {

  public PurchasableItemId item_id = PurchasableItemId.coins_1;

  public int   coins;
  public float price;

  public UILabel coins_label;

  public GameObject buy_button_root;
  public UILabel price_label;

  private bool m_buy_enabled = false;

  public virtual void UpdateGui() {

    string coins_info = "+ " + coins.ToString();
    if (coins_label)  { coins_label.text = coins_info; }
    if (price_label)  { price_label.text = "$ " + price.ToString("f2"); }

    m_buy_enabled = true;
    BuyButtonActivate(m_buy_enabled);

  }

  public virtual void BuyButtonActivate(bool _activate) {
    if(buy_button_root) { buy_button_root.SetActive(_activate); }
  }

  public virtual void OnDowngradeItemDEBUG() {
  }

  /// <summary>
  /// m_buy_enabled blocks repeat clicks until the next UpdateGui sets it back to true.
  /// </summary>
  public virtual void OnBuyCoins() {

    if (m_buy_enabled == false) {
      return;
    }

    Debug.Log("Buy Coins " + coins);

    m_buy_enabled = false;
    BuyButtonActivate(m_buy_enabled);

    GuiMessageBox.ShowModalDimed();

  }

}
