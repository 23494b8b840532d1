/*
 * Holds the widgets of one event reward row and refreshes them from a Reward and the player's
 * current progress. Reward icons come from GuiEvents.s_instance, so icon and claim-button updates
 * are skipped when that instance is absent. Every widget is optional and checked before use.
 */
using System;
using UnityEngine;

//---------------------------------------
[System.Serializable]
public class GuiEventElements
{
   //===========================
   public UILabel condition_label;
   public UILabel reward_label;
   public UITexture reward_icon;
   public UISprite background_sprite;
   public UISprite star_sprite;
   //---------------------------
   public GameObject claim_reward_button;

   //---------------------------
   public virtual void UpdateGui( Reward _reward_item,int _ach_progress )
   {
      if( reward_label )
         reward_label.text = _reward_item.reward.ToString();

      if( reward_icon && GuiEvents.s_instance!=null )
         reward_icon.mainTexture = GuiEvents.s_instance.GetRewardIcon((int)_reward_item.reward_type);

      if( claim_reward_button && GuiEvents.s_instance!=null )
      {
         UITexture claim_reward_icon = claim_reward_button.GetComponentInChildren<UITexture>();
         if( claim_reward_icon )
            claim_reward_icon.mainTexture = GuiEvents.s_instance.GetRewardIcon((int)_reward_item.reward_type);

         // The claim button shows only when progress reaches a positive condition; with condition
         // 10, progress 12 shows it, while condition 0 never does.
         claim_reward_button.SetActive(_ach_progress>=_reward_item.condition && _reward_item.condition>0);
      }

      if( condition_label )
         condition_label.text = _reward_item.condition.ToString();

      if( star_sprite )
         star_sprite.color = _ach_progress>=_reward_item.condition && _reward_item.condition>0 ? Color.white : Color.black;
   }
}
