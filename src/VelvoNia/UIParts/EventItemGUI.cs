/*
 * Shows one event in a list item: FillEventInfo copies the event's name to NameLabel and stores
 * its ID in event_id, leaving the other labels and buttons untouched.
 */
using UnityEngine;
using VelvoNia.Helpers;
using VelvoNia.Objects;
using VelvoNia.UIParts;

namespace VelvoNia.UIParts
{
	public class EventItemGUI : MonoBehaviour
	{
		public UILabel NameLabel;
		public UILabel DescriptionLabel;
		public UISlider TimeSlider;
		public UILabel TimeLabel;
		public UIButton ParticipateButton;
		public UIButton RunAgainButton;
		public UIButton LeaderboardButton;
		public UIButton RewardButton;

        private string event_id = string.Empty;

		public void FillEventInfo(EventDBO eventDBO)
		{
			this.event_id = eventDBO.ID;
			NameLabel.text = eventDBO.Name;
		}

        
	}
}
