/*
 * Connection-error popup whose Try Again and Back buttons only set flags. Update acts on those
 * flags, either deactivating the popup or asking ConnectionChecker to check again, and it also
 * closes the popup once a connection is reported.
 */
using UnityEngine;
using VelvoNia;
using VelvoNia.Helpers;

namespace VelvoNia.UIParts
{
	public class InternetErrorGUI : MonoBehaviour 
	{
		public UIButton TryAgainButton;	
		public UIButton BackButton;
		
		GameObject parentPage = null;

		bool closeWindow = false;
		bool reload = false;
		
		void Start () 
        {

		}
		
		void OnEnable()
		{
			closeWindow = false;
			reload = false;

			if(TryAgainButton != null)
			{
				// A new list replaces any earlier handlers, so repeated enables leave one handler
				// per button.
				TryAgainButton.onClick = new System.Collections.Generic.List<EventDelegate>();
				TryAgainButton.onClick.Add(new EventDelegate(this.TryAgainButtonClick));
			}
			
			if(BackButton != null)
			{
				BackButton.onClick = new System.Collections.Generic.List<EventDelegate>();
				BackButton.onClick.Add(new EventDelegate(this.BackButtonClick));		
			}
		}

		void OnDisable()
		{
			Helpers.Logger.LogInfo("OnDisable");
		}

		void TryAgainButtonClick()
		{
			Helpers.Logger.LogInfo("TryAgainButtonClick");
			if( ConnectionChecker.Connected )
			{
				closeWindow = true;
			}
			else
			{
				reload = true;
			}
		}

		void BackButtonClick()
		{
			Helpers.Logger.LogInfo("BackButtonClick");
			closeWindow = true;
		}

		void Update () 
        {
			if( closeWindow )
			{
				reload = false;
				closeWindow = false;
				
				NGUITools.SetActive(gameObject, false);
			}
			
			// If no ConnectionChecker instance exists yet, reload stays set and the check is
			// retried on later frames.
			if( reload && ConnectionChecker.Instance != null )
			{
				reload = false;
				ConnectionChecker.Instance.CheckConnection();
			}
			
			// The close takes effect at the first check of the following frame.
			if( ConnectionChecker.Connected )
			{
				closeWindow = true;
			}
		}
	}
}
