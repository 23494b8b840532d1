/*
 * Fills a mission's achievement panel. When enabled with update_on_enable set, it can take the
 * mission, part and difficulty currently selected in Missions and globals. UpdateGui then gives
 * the arcade-mode achievements for that selection to the child GuiAchievementItem components
 * gathered in Awake, and fills the optional score, mission-number and recommended-plane labels.
 * SetMissionInfo only stores a selection, so a caller must call UpdateGui afterwards for it to
 * show, while OnUpdateFromSelectedMission re-reads the global selection and refreshes at once.
 */
using System;
using UnityEngine;

//--------------------------------------
[System.Serializable]
public class GuiAchievementsForMission : MonoBehaviour
{
   public MissionId mission_id = MissionId.NONE;
   public int mission_part = 1;
   public eDifficulty difficulty = eDifficulty.EASY;
   //--------------------------------------
   public UILabel score_label;
   public UILabel mission_name_label;
   public UILabel recommended_plane_label;
   //--------------------------------------
   public bool update_on_enable = false;
   public bool set_mission_on_enable = false;
   //--------------------------------------
   public UITexture mission_ui_texture;
   //--------------------------------------
   GuiAchievementItem[] m_gui_achievement_items;

   //--------------------------------------
   public virtual void Awake()
   {
      // Child items are gathered once here, so items added later are never filled, and UpdateGui
      // returns early once OnDestroy has nulled this array.
      m_gui_achievement_items = gameObject.GetComponentsInChildren<GuiAchievementItem>();
   }

   //--------------------------------------
   public virtual void OnDestroy()
   {
      if( m_gui_achievement_items!=null )
      {
         for( int i=0;i<m_gui_achievement_items.Length;i++ )
            m_gui_achievement_items[i] = null;
      }
      m_gui_achievement_items = null;
   }

   //--------------------------------------
   public virtual void OnEnable()
   {
      if( !update_on_enable )
         return;

      // A mission set in the inspector is kept unless it is NONE or set_mission_on_enable forces
      // the global selection.
      if( mission_id==MissionId.NONE || set_mission_on_enable )
      {
         mission_id = Missions.s_mission_id;
         mission_part = Missions.s_mission_part;
         difficulty = globals.GetDifficultyModulo();
      }
      UpdateGui();
   }

   //--------------------------------------
   public virtual void UpdateGui()
   {
      if( mission_id==MissionId.NONE )
         return;
      if( m_gui_achievement_items==null )
         return;

      Achievement[] achievements = Achievements.GetAchievementsForMission(mission_id,mission_part,difficulty,eGameMode.GM_ARCADE);
      for(int i=0;i<m_gui_achievement_items.Length;i++)
      {
         // Items are paired with achievements by index; with 3 items and 2 achievements the third
         // item gets null, and every item gets null when no achievements come back.
         m_gui_achievement_items[i].SetAchievement( achievements!=null && i<achievements.Length ? achievements[i] : null );
         m_gui_achievement_items[i].UpdateGui();
      }

      MissionPartData mission_part_data = null;
      if( score_label )
      {
         mission_part_data = Missions.GetMissionPartData(mission_id,mission_part,(int)difficulty);
         // A mission part with no stored data shows a score of "0".
         score_label.text = ( mission_part_data ? mission_part_data.GetScore().ToString() : "0" );
      }
      if( mission_name_label )
         mission_name_label.text = Localization.Get("MISSION") + " #"+(Missions.GetMissionPartIx(mission_id,mission_part,(int)difficulty)+1);
      if( recommended_plane_label )
      {
         mission_part_data = Missions.GetMissionPartData(mission_id,mission_part,(int)difficulty);
         // The label is hidden when there is no part data or no recommended plane, and the plane
         // enum's name doubles as its localization key.
         if( mission_part_data && mission_part_data.recommended_plane!=PlayerPlaneType.PPT_NONE )
         {
            recommended_plane_label.gameObject.SetActive(true);   
            recommended_plane_label.text = string.Format( Localization.Get("Recommended_X_plane"), Localization.Get(mission_part_data.recommended_plane.ToString()) );
         }
         else
         {
            recommended_plane_label.gameObject.SetActive(false);   
         }
      }
   }
   //--------------------------------------
   public virtual void SetMissionInfo( MissionId _mission_id,int _mission_part,eDifficulty _difficulty )
   {
      mission_id = _mission_id;
      mission_part = _mission_part;
      difficulty = _difficulty;
   }

   public virtual void OnUpdateFromSelectedMission()
   {
      mission_id = Missions.s_mission_id;
      mission_part = Missions.s_mission_part;
      difficulty = globals.GetDifficultyModulo();

      UpdateGui();
   }
}
