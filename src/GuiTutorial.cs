/*
 * Steps a shop tutorial through a fixed sequence of states, showing one popup or highlighted
 * button at a time. StartTutorial clears the saved flag and moves to the first step. Popup and
 * cannon clicks advance only in their matching state. Reaching the end step hides everything and
 * deactivates the object.
 */
using System;
using UnityEngine;

[Serializable]
public class GuiTutorial : MonoBehaviour
{
	// pop up 1
	public GameObject pop_up_1;
	// pop up 2
	public GameObject pop_up_2;
	// upgrade plane button
	public UIWidget plane_upgrade_button;
	// canon button
	public GameObject canon_button;
	// upgrade weapon button
	public UIWidget weapon_upgrade_button;
	
    [NonSerialized]
    public static bool s_show_tutorial = false;
	
	/// <summary>
	/// Each advance moves to the next enum value, so the enum order sets the step order.
	/// </summary>
	GuiTutorialState m_state = GuiTutorialState.GTS_START;

	public static void LoadState()
	{
		s_show_tutorial = PlayerPrefs.GetInt("menu_show_tutorial",0) == 1;
	}
	
	public static void SaveShowNextTime()
	{
		// Only saves the flag; LoadState reads it into s_show_tutorial on a later call.
		PlayerPrefs.SetInt("menu_show_tutorial", 1);
	}
	
	virtual public void StartTutorial()
	{
		// All five references must be set, because OnAdvanceTutorial uses them without null
		// checks.
		if(pop_up_1 && pop_up_2 && plane_upgrade_button && canon_button && weapon_upgrade_button)
		{
			s_show_tutorial = false;
			PlayerPrefs.DeleteKey("menu_show_tutorial");
			
			// add 500 coins
			PlayerInventory.AddCoins(500);

			gameObject.SetActive(true);
			pop_up_1.SetActive(false);
			pop_up_2.SetActive(false);
			OnAdvanceTutorial();
		}
	}
	
	virtual public void OnClickPopup()
	{
		if(m_state == GuiTutorialState.GTS_SHOP_POPUP_1 || m_state == GuiTutorialState.GTS_SHOP_POPUP_2)
			OnAdvanceTutorial();
	}
	
	virtual public void OnClickCanonButton()
	{
		if(m_state == GuiTutorialState.GTS_SHOP_CLICK_CANON)
			OnAdvanceTutorial();
	}
	
	virtual public void OnAdvanceTutorial()
	{
		// While the object is inactive, before StartTutorial or after the end step, the state
		// stays unchanged.
		if(gameObject.active == false)
			return;

		m_state = (GuiTutorialState)((int)m_state + 1);
		switch(m_state)
		{
		case GuiTutorialState.GTS_CLICK_PLANE_UPGRADE:
			plane_upgrade_button.gameObject.SetActive(true);
			break;
		case GuiTutorialState.GTS_SHOP_POPUP_1:
			plane_upgrade_button.gameObject.SetActive(false);
			pop_up_1.SetActive(true);
			pop_up_2.SetActive(false);
			break;
		case GuiTutorialState.GTS_SHOP_POPUP_2:
			pop_up_1.SetActive(false);
			pop_up_2.SetActive(true);
			break;
		case GuiTutorialState.GTS_SHOP_CLICK_CANON:
			pop_up_2.SetActive(false);
			canon_button.SetActive(true);
			break;
		// The cannon button stays visible next to the weapon upgrade button until the end step.
		case GuiTutorialState.GTS_SHOP_CLICK_WEAPON_UPGRADE:
			weapon_upgrade_button.gameObject.SetActive(true);
			break;
		case GuiTutorialState.GTS_END:
			// disable everything
			canon_button.SetActive(false);
			weapon_upgrade_button.gameObject.SetActive(false);
			gameObject.SetActive(false);
			break;
		default:
			break;
		}
	}
	
	virtual public bool IsTutorialActive()
	{
		if(gameObject.active == false || pop_up_1 == null || pop_up_2 == null || plane_upgrade_button == null || canon_button == null || weapon_upgrade_button == null)
			return false;
		
		// True while any tutorial popup or button is shown in the hierarchy.
		return pop_up_1.activeInHierarchy || pop_up_2.activeInHierarchy || plane_upgrade_button.gameObject.activeInHierarchy || canon_button.activeInHierarchy || weapon_upgrade_button.gameObject.activeInHierarchy;
	}
}
