/*
 * Declares inspector references for four UIInput fields, a wrong-phone label and a waiting panel,
 * plus text fields that start as "..." and three status flags; the class declares no methods.
 */
using UnityEngine;
using VelvoNia.Helpers;
using CodeStage.AntiCheat.ObscuredTypes;
using VelvoNia.Objects;


namespace VelvoNia.UIParts
{
	public class PlayerAddressPageGUI : MonoBehaviour 
	{
		public UIInput NameInput;
		public UIInput PhoneInput;
		public UIInput AddressInput;
		public UIInput PostInput;

		public UILabel WrongPhoneLabel;
		public UIPanel waitingPanel;		

		string nameText = "...";
		string phoneText = "...";
		string addressText = "...";
		string postText = "...";

        string plane_type = string.Empty;
		
		bool wrongPhone = false;
		bool loading = false;
		bool reload = false;
	}
}
