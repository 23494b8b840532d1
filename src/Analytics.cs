using UnityEngine;
using System.Collections;

public class Analytics : MonoBehaviour
{
	private const string s_tracking_ID = "UA-XXXXXXXX-X";
	private const string s_property_ID = "AirAttack_2_Android";
	private const string s_app_version = "1_0_0";

	private const string s_talking_data_ID = "TODO";

	public static string s_channel_ID = string.Empty;
	/// <summary>
	/// Sent as the uid of every hit that PostEventCR and PostScreenCR build; the experiment methods
	/// declare a parameter with the same name, which hides this field inside them.
	/// </summary>
	public static string player_id = string.Empty;

	private static Analytics s_instance = null;
	public static Analytics Instance
	{
		get
		{
			// Unity's bool conversion is false for a destroyed object as well as for null, so a
			// destroyed instance is replaced rather than reused.
			if( !s_instance )
			{
				GameObject game_obj = new GameObject( "0_Analytics" );
				s_instance = game_obj.AddComponent<Analytics>();
				DontDestroyOnLoad( game_obj );
			}
			
			return s_instance;
		}
	}

	// ---------------------------------------------------------------------------------------------------------------------
	private static string s_mission_name = "x";
	/// <summary>
	/// The name is stored before OnMissionBegin so that the start event and the screen view already
	/// use the new mission.
	/// </summary>
	public static void SetMissionInfo( string _mission_name ) { 
		s_mission_name = _mission_name;
		OnMissionBegin(); // mission name is set when mission begin
	}

	private static string s_game_mode_name = string.Empty;
	private static string s_difficulty_name = string.Empty;

	public static void OnGameStarted()
	{
	}
	
	public static void OnSetRankLevel( int _rank )
	{
	}
	
	public static void OnUpdateRankLevel( int _rank )
	{
		OnSetRankLevel( _rank );
		// Posts the rank twice, once under the shared action Rank and once under a per-rank
		// action; for example, rank 5 gives action Rank_5, label x and value 5.
		PostEvent( "Rank", "Rank", "x", _rank );
		PostEvent( "Rank", "Rank_" + _rank.ToString(), "x", _rank );
	}
	
	public static void OnGameExit()
	{
	}

	// ---------------------------------------------------------------------------------------------------------------------
	// mission events
	public static void OnMissionBegin()
	{
		PostMissionEvent( "Mission", "Start", 1 );
		PostScreen( s_mission_name );
	}
	
	public static void OnMissionCompleted()
	{
		PostMissionEvent( "Mission", "GFR_ARCADE_VICTORY", 1 );
	}
	
	public static void OnMissionFailed( string _reason )
	{
		PostMissionEvent( "Mission", _reason, 1 );
	}
	
	/// <summary>
	/// Records one purchase as two events under the current mission: the money spent under Buy_
	/// plus the item id, and the gems received under Get_ plus the item id, so item Pack gives
	/// Buy_Pack and Get_Pack.
	/// </summary>
	public static void OnBuyItemForRealMoney( string _item_id, int _virtual_currency_amount, int _real_money_price )
	{
		PostMissionEvent( "Buy_" + _item_id, "RMB", _real_money_price );
		PostMissionEvent( "Get_" + _item_id, "Gems", _virtual_currency_amount );
	}

	public static void OnReward( string _reason_with_item_id, int _virtual_currency_amount )
	{
		PostMissionEvent( _reason_with_item_id, "Gems", _virtual_currency_amount );
	}

	public static void OnBuyItemForGems( string _item_id, int _item_amount, string _item_currency, int _virtual_currency_price )
	{
		PostMissionEvent( "Buy_" + _item_id, "Gems", _virtual_currency_price );
		PostMissionEvent( "Get_" + _item_id, _item_currency, _item_amount );
	}

	public static void OnUseItem( string _item_currency, int _item_amount )
	{
	}

	public static void OnBuyItem( string _item_id, int _item_amount, string _item_currency_name, int _virtual_currency_price, string virtual_currency_name )
	{
		PostMissionEvent( "Buy_" + _item_id, virtual_currency_name, _virtual_currency_price );
		PostMissionEvent( "Get_" + _item_id, _item_currency_name, _item_amount );
	}

	public static void OnGetMissionCoins( int coins_ammount )
	{
		PostMissionEvent( "Get_Mission_Coins", "RT_COINS", coins_ammount );
	}

	public static void OnGetMissionGems( int gems_ammount )
	{
		PostMissionEvent( "Get_Mission_Gems", "RT_GEMS", gems_ammount );
	}

	// -------------------------------------------------------------------------------------------------------------------------
	public static void FacebookInvitation()
	{
		// Any exception while posting is logged and swallowed, so the social-network flow that
		// called this is not interrupted.
		try {
			PostEvent( "Social_Network", "Facebook", "Invitation", 1 );
		}
		catch( System.Exception e ) {
			VelvoNia.Helpers.Logger.LogException( e );
		}
	}

	public static void FacebookLoginFromPage(string page)
	{
		try {
			PostEvent( "Social_Network", "Facebook", page + "_Page", 1 );
		}
		catch( System.Exception e ) {
			VelvoNia.Helpers.Logger.LogException( e );
		}
	}

	public static void SocialNetworkLogIn(string network, string action)
	{
		try {
			PostEvent( "Social_Network", network, action, 1 );
		}
		catch( System.Exception e ) {
			VelvoNia.Helpers.Logger.LogException( e );
		}
	}

	public static void SelectAccount(string account, string server_network)
	{
		try {
			PostEvent( "Select_Account", account, server_network, 1 );
		}
		catch( System.Exception e ) {
			VelvoNia.Helpers.Logger.LogException( e );
		}
	}

	public static void Challenge(string event_id, string action)
	{
		try 
		{
			// A null or empty id is reported as Survival, giving the action Mission_Survival.
			if(string.IsNullOrEmpty(event_id))
				event_id = "Survival";

			PostEvent( "Challenge", "Mission_" + event_id, action, 1);
		}
		catch( System.Exception e ) {
			VelvoNia.Helpers.Logger.LogException( e );
		}
	}

	/// <summary>
	/// Optionally posts the plain event, then posts a second event whose action names the value's
	/// bucket by its exclusive upper bound. For example, value 23 with group size 10 gives
	/// (23/10+1)*10 = 30, so the action is X_Group_30; value 20 also gives 30.
	/// </summary>
	public static void PostMissionEventGroupBy( string _event_action, int _event_value, int _group_size, bool _create_zero_group, bool _post_normal_event )
	{
		if( _post_normal_event )
			PostMissionEvent( _event_action, _event_value );

		// A non-positive group size stops here, which also keeps the division below from dividing
		// by zero.
		if( _group_size <= 0 )
			return;
		
		int rounded_value = 0;
		// With _create_zero_group set, zero and negative values go into bucket 0; otherwise value
		// 0 with size 10 gives 10, and so does -5, because integer division truncates toward zero.
		if( _event_value > 0 || !_create_zero_group )
			rounded_value = ( ( _event_value / _group_size ) + 1 ) * _group_size;
		
		PostMissionEvent( _event_action + "_Group_" + rounded_value.ToString(), _event_value );
	}

	public static void PostMissionEvent( string _event_category, int _event_value )
	{
		PostMissionEvent( _event_category, "x", _event_value );
	}
	
	public static void PostMissionEvent( string _event_category, string _event_label, int _event_value )
	{
		// Every mission event uses Mission_ plus the current mission name as its action, so the
		// caller's category and label become ec and el.
		PostEvent( _event_category, "Mission_" + s_mission_name, _event_label, _event_value );
	}

	public static void PostEvent( string _event_category, string _event_action, string _event_label, int _event_value )
	{
		// Resolving Instance creates the host object on first use; the call returns at once and
		// the request completes in later frames.
		Instance.StartCoroutine( Instance.PostEventCR( _event_category, _event_action, _event_label, _event_value ) );
	}

	private IEnumerator PostEventCR( string _event_category, string _event_action, string _event_label, int _event_value )
	{
		// Builds an event hit: v is the protocol version, tid the property, uid the player, cid
		// the device, an/av/aid the app name, version and package, and ec/ea/el/ev the category,
		// action, label and value.
		string www_request = "http://www.google-analytics.com/collect?payload_data"
			+ "&v=1"
				+ "&tid=" + s_tracking_ID
			+ "&uid=" + player_id
				+ "&cid=" + PlatformUtils.GetDeviceID()
			+ "&an=" + s_property_ID
				+ "&av=" + s_app_version
				+ "&aid=" + PlatformUtils.GetPackageName()
			+ "&t=event"
				+ "&ec=" + _event_category // group - mission00, mission01
				+ "&ea=" + _event_action // event
				+ "&el=" + _event_label
				+ "&ev=" + _event_value.ToString()
			;
		
		WWW www_game_stats = new WWW( www_request );
		// Waits for the request to finish; the response is never read.
		yield return www_game_stats;
	}
	
	public static void PostScreen( string _screen_name )
	{
		Instance.StartCoroutine( Instance.PostScreenCR( _screen_name ) );
	}

	private IEnumerator PostScreenCR( string _screen_name )
	{
		// Uses the same identifiers as an event hit, but with type appview and cd carrying the
		// screen name.
		string www_request = "http://www.google-analytics.com/collect?payload_data"
				+ "&v=1"
				+ "&tid=" + s_tracking_ID
				+ "&uid=" + player_id
				+ "&cid=" + PlatformUtils.GetDeviceID()
				+ "&an=" + s_property_ID
				+ "&av=" + s_app_version
				+ "&aid=" + PlatformUtils.GetPackageName()
				+ "&t=appview"
				+ "&cd=" + _screen_name;
		
		WWW www_game_stats = new WWW( www_request );
		yield return www_game_stats;
	}

	
	/// <summary>
	/// Sends a zero-valued participation event labelled with the variant; for example, experiment
	/// Ab and variant B give the label Ab_Variant_B. Here player_id is the parameter, not the
	/// static field.
	/// </summary>
	public static void RegisterPlayerAsExperimentParticipant( string player_id, string experiment_name, string variant )
	{
		VelvoNia.Helpers.Logger.LogInfo( "RegisterPlayerAsExperimentParticipant .. " + player_id + " " + experiment_name + " " + variant );

		// Experiment Ab and player p1 give the user id p1_Ab, while the raw player id goes into
		// cid.
		string user_id = player_id + "_" + experiment_name;
		string player_event_name = experiment_name + "_Experiment_Participants";
		string player_event_label = experiment_name + "_Variant_" + variant;

		string www_request = "http://www.google-analytics.com/collect?payload_data"
				+ "&v=1"
				+ "&tid=" + s_tracking_ID
				+ "&cid=" + player_id
				+ "&uid=" + user_id
				+ "&an=" + s_property_ID
				+ "&t=event"
				+ "&ec=" + "Experiments" // group - mission00, mission01
				+ "&ea=" + player_event_name // event
				+ "&el=" + player_event_label
				+ "&ev=" + 0.ToString()
				;

		// The WWW constructor starts the request; nothing waits on it or reads its result.
		WWW www_game_stats = new WWW( www_request );
	}

	public static void KeepPlayerAsActive( string player_id, string experiment_name )
	{
		VelvoNia.Helpers.Logger.LogInfo( "KeepPlayerAsActive .. " + player_id + " " + experiment_name );

		string user_id = player_id + "_" + experiment_name;
		string player_event = experiment_name + "_Experiment_Participants";

		string www_request = "http://www.google-analytics.com/collect?payload_data"
				+ "&v=1"
				+ "&tid=" + s_tracking_ID
				+ "&cid=" + player_id
				+ "&uid=" + user_id
				+ "&an=" + s_property_ID
				+ "&t=event"
				+ "&ec=" + "Experiments" // group - mission00, mission01
				+ "&ea=" + player_event // event
				+ "&el=" + "__Player_Total_Time"
				+ "&ev=" + 0.ToString()
				;
		
		WWW www_game_stats = new WWW( www_request );
	}

	/// <summary>
	/// The spent amount arrives as a string and is inserted into ev as given, under the label
	/// __Money_Spent.
	/// </summary>
	public static void TrackPlayerPurchase( string player_id, string experiment_name, string money_spent )
	{
		VelvoNia.Helpers.Logger.LogInfo( "KeepPlayerAsActive .. " + player_id + " " + experiment_name );
		
		string user_id = player_id + "_" + experiment_name;
		string player_event = experiment_name + "_Experiment_Participants";
		
		string www_request = "http://www.google-analytics.com/collect?payload_data"
				+ "&v=1"
				+ "&tid=" + s_tracking_ID
				+ "&cid=" + player_id
				+ "&uid=" + user_id
				+ "&an=" + s_property_ID
				+ "&t=event"
				+ "&ec=" + "Experiments" // group - mission00, mission01
				+ "&ea=" + player_event // event
				+ "&el=" + "__Money_Spent"
				+ "&ev=" + money_spent
				;
		
		WWW www_game_stats = new WWW( www_request );
	}
}
