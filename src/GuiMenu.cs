using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

/// <summary>
/// Menu button that switches the main menu to the page given by activate_page_type and can then
/// send a named message to that page once it is shown.
/// </summary>
[System.Serializable]
public class GuiMenuButton : MonoBehaviour
{
	public eGuiMenuPageType activate_page_type;
	public string callFunctionAfterEnable;
	
	/// <summary>
	/// Defaults mean no page type and an empty function name, and an empty name makes OnClick skip
	/// the follow-up message.
	/// </summary>
	public GuiMenuButton() {
		activate_page_type = eGuiMenuPageType.GMP_NONE;
		callFunctionAfterEnable = "";
	}
	
	public virtual void OnClick ()
	{
		// The weapons shop page opens only after the first mission has been played; until then the
		// click is ignored.
		if (activate_page_type == eGuiMenuPageType.GMP_SHOP_WEAPONS)
		{
			if (!Missions.s_played_first_mission) return;
		}

		// A special back press is swallowed while the billing dialog or the menu tutorial is open,
		// so neither can be left by it.
		if (activate_page_type == eGuiMenuPageType.GMP_SPECIAL_BACK) 
			if (GuiBillingDialog.IsActive() || GuiMainMenu.IsMenuTutorialActive()) return;

		GuiMainMenu.ActivateMenuPage(activate_page_type);
		// The page is looked up only after ActivateMenuPage, so the message goes to the page just
		// shown; DontRequireReceiver means a page without that handler raises no error.
		if (callFunctionAfterEnable != "")
		{
			GuiMenuPage pageToEnable = GuiMainMenu.FindMenuPage(activate_page_type);
			if (pageToEnable) pageToEnable.SendMessage(callFunctionAfterEnable, SendMessageOptions.DontRequireReceiver);
		}
	}
}

/// <summary>
/// Menu page that shows or hides its own object together with an optional parent and lists of
/// related objects. DeactivatePage undoes each toggle that ActivatePage makes.
/// </summary>
[System.Serializable]
public class GuiMenuPage : MonoBehaviour
{
	public eGuiMenuPageType page_type;
	public eGuiMenuPageType next_page_type;
	public bool pop_up;
	public bool remove_from_stack;
	public bool activate_parent;
	public GameObject activate_other;
	public GameObject[] activate_others_list;
	public GameObject[] deactivate_others_list;
	
	
	/// <summary>
	/// Shared by every page. ActivatePage sets it to the last page shown, and DeactivatePage leaves
	/// it unchanged.
	/// </summary>
	[System.NonSerialized]
	public static eGuiMenuPageType s_active_page_type = eGuiMenuPageType.GMP_NONE;
	
	public GuiMenuPage() {
		page_type = eGuiMenuPageType.GMP_NONE;
		next_page_type = eGuiMenuPageType.GMP_NONE;
	}
	
	/// <summary>
	/// The page and its related objects are enabled first. Only then is the static page type
	/// recorded, anchors reset in children and the page-specific hooks called; OnMenuPageActivated
	/// goes out last.
	/// </summary>
	public virtual void ActivatePage ()
	{
		if (activate_parent && transform.parent) transform.parent.gameObject.SetActive(true);
		gameObject.SetActive(true);
		if (activate_other) activate_other.SetActive(true);
		
		int i = 0;
		// Null arrays and null entries are skipped, so lists may be partly filled in.
		if (activate_others_list!=null)
			for (i=0; i < (activate_others_list).Length; i++)
			if (activate_others_list[i]) activate_others_list[i].SetActive(true);
		// This list is the inverse of activate_others_list: its objects are hidden while the page
		// shows and turned back on when it hides.
		if (deactivate_others_list!=null)
			for (i=0; i < (deactivate_others_list).Length; i++)
			if (deactivate_others_list[i]) deactivate_others_list[i].SetActive(false);
		
		s_active_page_type = page_type;
		gameObject.BroadcastMessage("ResetAnchors", null, SendMessageOptions.DontRequireReceiver);
		if (page_type == eGuiMenuPageType.GMP_ARCADE_OBJECTIVES || page_type == eGuiMenuPageType.GMP_SURVIVAL_OBJECTIVES) gameObject.SendMessage("OnUpdateFromSelectedMission", null, SendMessageOptions.DontRequireReceiver);
		if (GuiShop.s_instance && page_type == eGuiMenuPageType.GMP_SHOP_WEAPONS) GuiShop.s_instance.OnShowShop();
		if (page_type == eGuiMenuPageType.GMP_ARCADE_MAP) GuiMainMenu.s_instance.OnArcadeSelected();
		gameObject.SendMessage("OnMenuPageActivated", null, SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void DeactivatePage ()
	{
		// OnMenuPageDeactivated is sent before anything is disabled, whereas the activation
		// message goes out after everything is enabled.
		gameObject.SendMessage("OnMenuPageDeactivated", null, SendMessageOptions.DontRequireReceiver);
		
		if (activate_parent && transform.parent) transform.parent.gameObject.SetActive(false);
		gameObject.SetActive(false);
		if (activate_other) activate_other.SetActive(false);
		
		int i = 0;
		if (activate_others_list!=null)
			for (i=0; i < (activate_others_list).Length; i++)
			if (activate_others_list[i]) activate_others_list[i].SetActive(false);
		if (deactivate_others_list!=null)
			for (i=0; i < (deactivate_others_list).Length; i++)
			if (deactivate_others_list[i]) deactivate_others_list[i].SetActive(true);
	}
}

/// <summary>
/// Modal message dialog reached through a static instance that Awake sets and OnDestroy clears.
/// </summary>
[System.Serializable]
public class GuiMessagePage : MonoBehaviour
{
	public UILabel message_label;
	public UILabel caption_label;
	public UIButton buy_itunes_button;
	public UILabel buy_label;
	public UIButton back_button;
	public UIButton ok_button;
	[System.NonSerialized]
	public static GuiMessagePage s_instance;
	
	/// <summary>
	/// Decides which buttons Update shows and what OnRedirectITunes does.
	/// </summary>
	private MessagePageType m_type = MessagePageType.MPT_OK;
	
	public virtual void Awake ()
	{
		s_instance = this;
	}
	
	public virtual void OnDestroy ()
	{
		s_instance = null;
	}
	
	/// <summary>
	/// The type is stored even when the GMP_LEVEL_LOCKED page is missing. The button label changes
	/// only when that page exists, a label is assigned and the type is not MPT_OK. For example,
	/// MPT_BUY gives "Buy Full\nVersion".
	/// </summary>
	public virtual void ShowModal (string _message_caption, string _message_text, MessagePageType _message_page_type)
	{
		m_type = _message_page_type;
		TweenAlpha ta = (TweenAlpha)gameObject.GetComponent(typeof(TweenAlpha));
		if (ta) {
			ta.ResetToBeginning();
			ta.PlayForward();
		}
		
		if (message_label) message_label.text = _message_text;
		if (caption_label) caption_label.text = _message_caption;
		
		GuiMenuPage menu_page = GuiMainMenu.FindMenuPage(eGuiMenuPageType.GMP_LEVEL_LOCKED);
		if (menu_page)
		{
			GuiMainMenu.ActivateMenuPage(eGuiMenuPageType.GMP_LEVEL_LOCKED);
			if ((buy_label != null && m_type != MessagePageType.MPT_OK))
			{
				if (m_type==MessagePageType.MPT_LANDSCAPE) buy_label.text = "OK";
				else 
				if (m_type==MessagePageType.MPT_BUY) buy_label.text = "Buy Full\nVersion";
				else
				if (m_type==MessagePageType.MPT_UPDATE) buy_label.text = "Update";
				else buy_label.text = "OK";
			}
		}
	}
	
	/// <summary>
	/// Button visibility is checked every frame and changed only on a mismatch. MPT_OK shows just
	/// the OK button. MPT_BUY and MPT_UPDATE show the buy and back buttons. MPT_LANDSCAPE shows the
	/// buy button alone.
	/// </summary>
	public virtual void Update(){
		if (buy_itunes_button && buy_itunes_button.gameObject.active!= (m_type!=MessagePageType.MPT_OK) ) NGUITools.SetActive(buy_itunes_button.gameObject, m_type!=MessagePageType.MPT_OK);
		if (ok_button && ok_button.gameObject.active != (m_type==MessagePageType.MPT_OK)) NGUITools.SetActive(ok_button.gameObject, m_type==MessagePageType.MPT_OK);
		if (back_button)
			if (back_button.gameObject.active != (m_type==MessagePageType.MPT_BUY ||
			                                      m_type==MessagePageType.MPT_UPDATE) ) 
			NGUITools.SetActive(back_button.gameObject, (m_type==MessagePageType.MPT_BUY ||
			                                             m_type==MessagePageType.MPT_UPDATE) );
	}

	public virtual void OnBuyFullVersion()
	{
		Analytics.PostEvent("Buy_Full_Menu", "x", "x", 1);
		Application.OpenURL(globals.s_aa2_full_version_link);
	}
	
	/// <summary>
	/// MPT_UPDATE opens the link and MPT_LANDSCAPE passes an orientation change to the main menu.
	/// Other types do nothing.
	/// </summary>
	public virtual void OnRedirectITunes()
	{
		if (m_type==MessagePageType.MPT_UPDATE) 	Application.OpenURL(globals.s_aa2_full_version_link);
		else
		if (m_type==MessagePageType.MPT_LANDSCAPE) 	
			if (GuiMainMenu.s_instance != null)
			GuiMainMenu.s_instance.OnChangeOrientationFromConfirmDialog();
	}
}

/// <summary>
/// Label that follows the selected mission item and shows its energy cost.
/// </summary>
[System.Serializable]
public class GuiMissionEnergyInfo : MonoBehaviour {
	public UILabel energy_label;
	
	private UIWidget m_widget;
	private GuiMissionItem m_last_sel_mission_item;
	private TweenAlpha m_tween_alpha;
	
	public virtual void Awake ()
	{
		m_widget = (UIWidget)gameObject.GetComponent(typeof(UIWidget));
	}
	
	public virtual void UpdateGui ()
	{
	}
	
	public virtual void Update ()
	{
		if (!GuiMainMenu.s_instance) return;
		
		GuiMissionItem _gmi = GuiMainMenu.s_instance.GetSelectedMisionItem();

		if (_gmi && energy_label)
		{
			
			// Text and position change only when the selection changes. For a cost of 5 the label
			// reads "-5" and sits 0.02 units below the item.
			if (m_last_sel_mission_item != _gmi) {
				m_last_sel_mission_item = _gmi;
				var _mission_selection_ui_sprite = _gmi.mission_selection_ui_sprite;
				if (_mission_selection_ui_sprite) m_tween_alpha = (TweenAlpha)_mission_selection_ui_sprite.GetComponent(typeof(TweenAlpha));
				energy_label.text = "-" + _gmi.GetEnergyCost();
				transform.position = _gmi.transform.position;
				var _new_pos = transform.position;
				_new_pos.y -= 0.02f;
				transform.position = _new_pos;
			}
			
			// Scale and alpha are copied every frame, so the label fades in step with the
			// selection sprite's tween.
			transform.localScale = _gmi.transform.localScale;
			if (m_tween_alpha && m_widget) m_widget.alpha = m_tween_alpha.value;
		}
	}
}
