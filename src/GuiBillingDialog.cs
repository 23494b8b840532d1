/*
 * Shows a purchase dialog whose buy and cancel clicks report results to BillingSystem.s_instance
 * as a billing result, an activation-code result or a redeem code. s_instance is set only by Init,
 * so the static show, hide and test-button methods do nothing until Init has run on an instance.
 * Awake hides the buy button, cancel button and redeem input, and ShowTestButtons and
 * ShowTestRedeemButtons reveal them again. Whether the redeem input is active then decides which
 * result OnBuyClick reports.
 */
using System;
using UnityEngine;

//--------------------------------------
[System.Serializable]
public class GuiBillingDialog : MonoBehaviour
{
   //--------------------------------------
   [System.NonSerialized]
   public static GuiBillingDialog s_instance = null;

   //--------------------------------------
   public GameObject buy_button = null;
   public GameObject cancel_button = null;

   //--------------------------------------
   public UIInput redeem_code_ui_input = null;

   //--------------------------------------
   public virtual void Awake()
   {
      if( buy_button )
         buy_button.SetActive(false);
      if( cancel_button )
         cancel_button.SetActive(false);

      if( redeem_code_ui_input )
         redeem_code_ui_input.gameObject.SetActive(false);
   }

   //--------------------------------------
   public virtual void Init()
   {
      // One static slot holds the instance, so the most recent Init call decides which dialog the
      // static methods act on.
      s_instance = this;
   }

   //--------------------------------------
   public static void ShowTestButtons()
   {
      if( s_instance==null )
         return;

      if( s_instance.buy_button )
         s_instance.buy_button.SetActive(true);
      if( s_instance.cancel_button )
         s_instance.cancel_button.SetActive(true);
   }

   //--------------------------------------
   public static void ShowTestRedeemButtons()
   {
      if( s_instance==null )
         return;

      // The redeem view reuses the buy and cancel buttons, so they are revealed along with the
      // input field.
      ShowTestButtons();

      if( s_instance.redeem_code_ui_input )
         s_instance.redeem_code_ui_input.gameObject.SetActive(true);
   }

   //--------------------------------------
   public static void ShowDialog()
   {
      if( s_instance==null )
         return;
      s_instance.gameObject.SetActive(true);
   }

   //--------------------------------------
   public static void HideDialog()
   {
      if( s_instance==null )
         return;
      s_instance.gameObject.SetActive(false);
   }

   //--------------------------------------
   public static bool IsActive()
   {
      // Reports false when no instance has been registered through Init.
      return s_instance!=null ? s_instance.gameObject.active : false;
   }

   //--------------------------------------
   public virtual void OnBuyClick()
   {
      // With the redeem input showing, empty text reports an activation-code result and any
      // entered text is passed on as a redeem code; with it hidden, a billing result is reported.
      if( redeem_code_ui_input && redeem_code_ui_input.gameObject.active )
      {
         if( string.IsNullOrEmpty(redeem_code_ui_input.text) )
            BillingSystem.s_instance.OnActivationCodeResult("6378");
         else
            BillingSystem.s_instance.OnRedeemCodeResult(redeem_code_ui_input.text);
      }
         else
            BillingSystem.s_instance.OnBillingResult("6378");
   }

   //--------------------------------------
   public virtual void OnCancelClick()
   {
      // Cancelling always reports the billing result "0".
      BillingSystem.s_instance.OnBillingResult("0");
   }
}
