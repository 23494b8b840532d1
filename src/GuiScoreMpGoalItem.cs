/*
 * Shows one achievement as a goal entry and acts on it. SetAchievement fills the label and icon.
 * OnComplete marks the achievement done and refreshes the root and parent goal list. OnClick loads
 * the mission once a plane carrying the required weapon is found.
 */
using System;
using UnityEngine;

[Serializable]
public class GuiScoreMpGoalItem : MonoBehaviour
{
	public UILabel info_label;	
	public UITexture icon_ui_texture;
	
	/// <summary>
	/// Set only by SetAchievement; while it is null, OnComplete and OnClick do nothing.
	/// </summary>
	Achievement m_achievement = null;	
	
	virtual public void SetAchievement(Achievement _achievement)
	{
		m_achievement = _achievement;
		if(m_achievement)
		{
			if(info_label)
			{
				// Mission goals put the mission name and part between text_1 and text_2, for
				// example text_1-name-2, then a new line.
				if(m_achievement.mission_id == MissionId.NONE)
					info_label.text = m_achievement.text_1 + "\n" + m_achievement.text_2;
				else
					info_label.text = m_achievement.text_1 + "-" + Missions.GetMissionInfo(m_achievement.mission_id).mission_name + "-" + m_achievement.mission_part.ToString() + "\n" + m_achievement.text_2; 
			}
			if(icon_ui_texture != null)
			{
				// Hides the icon widget when the achievement has no icon.
				icon_ui_texture.gameObject.SetActive(m_achievement.icon != null);
                icon_ui_texture.mainTexture = m_achievement.icon;
			}
		}
		else if(info_label)
			info_label.text = " ";
	}
	
	virtual public void OnComplete()
	{
		if(m_achievement != null)
		{
			m_achievement.done = true;
			m_achievement.CompleteAchievement(false);
			// SendMessage reaches only components on the root object itself, and
			// DontRequireReceiver keeps a missing UpdateGui from raising an error.
			transform.root.gameObject.SendMessage("UpdateGui",null,SendMessageOptions.DontRequireReceiver);
			GuiGoals gui_goals = (GuiGoals)gameObject.GetComponentInParent(typeof(GuiGoals));
			if(gui_goals)
				gui_goals.UpdateGui();	
		}
	}
	
	virtual public void OnClick()
	{
		if(m_achievement != null)
		{
			bool can_start_mission = true;
			// weapons missions must have its gun
			if(m_achievement.weapon_type != eSpecialWeaponType.SW_NONE)
			{
				// The active plane is checked first. Otherwise the first other plane with the
				// weapon becomes the selected plane index before the mission loads.
				can_start_mission = false;
				// search on action plane
				if(player_controller.s_instance.GetActivePlaneModel().FindWeapon(m_achievement.weapon_type))
					can_start_mission = true;
				else
				{
					// search on other
					for(int i = 0; i < player_controller.s_instance.plane_models_list.Length; i++)
					{
						if(player_controller.s_instance.plane_models_list[i].FindWeapon(m_achievement.weapon_type))
						{
							player_controller.s_plane_model_ix = i;
							can_start_mission = true;
							break;
						}
					}
				}
			}
			if(can_start_mission)
				Missions.LoadMission( m_achievement.mission_id, m_achievement.mission_part, m_achievement.mission_difficulty, m_achievement.game_mode);
			else
				GuiMessageBox.ShowModal("You don't have any airplane with " + m_achievement.weapon_type.ToString() + " weapon");
		}
	}
}
