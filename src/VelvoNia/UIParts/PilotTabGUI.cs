/*
 * Pilot tab showing the player's name and league badge. OnEnable fills both from GlobalEx.player
 * and marks the tab as loading. Update shows the waiting panel while loading and, once SocialEx
 * reports the player data as prepared, keeps the name and badge current and clears loading. The
 * internet error page is hidden whenever the tab is enabled or disabled.
 */
using UnityEngine;
using VelvoNia.Helpers;
using CodeStage.AntiCheat.ObscuredTypes;


namespace VelvoNia.UIParts
{
	public class PilotTabGUI : MonoBehaviour 
	{
        public EmojiLabel NameLabel;
        public UIButton ChangeNameButton;
        public PlayerNickNamePageGUI nickNamePage;
		public InternetErrorGUI internetErrorPage;
		public UIPanel waitingPanel;
        public UIPanel oneChancePanel;

		public Transform BronzeLeague;
		public Transform SilverLeague;
		public Transform GoldLeague;

		bool loading = false;
        bool showMessage = false;

        public bool CanChangeNameMoreTimes = false;

		void OnEnable()
		{
			// Stays true until Update sees PlayerDataPrepared, so the waiting panel covers the tab
			// until then.
			loading = true;

			if (GlobalEx.player != null)
            {
				if(NameLabel != null)
				{
					NameLabel.EmojiText = GlobalEx.player.Name;
				}

                ShowLeague(SocialEx.GetPlayerLeague());
            }

            if (internetErrorPage != null)
			{
				NGUITools.SetActive(internetErrorPage.gameObject, false);
			}
		}

		void OnDisable()
        {
			if (internetErrorPage != null)
			{
				NGUITools.SetActive(internetErrorPage.gameObject, false);
			}
		}

        void ChangeNameButtonClick()
        {
            Helpers.Logger.LogInfo("ChangeNameButtonClick");

			if(!ConnectionChecker.Connected)
			{
				NGUITools.SetActive(internetErrorPage.gameObject, true);
			}
        }

		void Update () 
		{
			if(waitingPanel != null)
			{
				NGUITools.SetActive(waitingPanel.gameObject, loading);
			}

            if (SocialEx.Instance != null && SocialEx.Instance.PlayerDataPrepared)
			{
                // The label is rewritten only when its original_text differs from the player's
                // name, which avoids a reassignment every frame.
                if (NameLabel != null && NameLabel.original_text != GlobalEx.player.Name)
                {
                    NameLabel.EmojiText = GlobalEx.player.Name;
                }

                ShowLeague(SocialEx.GetPlayerLeague());

				loading = false;
			}

            // One-shot flag: it is cleared before the one-chance panel is activated.
            if (showMessage)
            {
                showMessage = false;

                if (oneChancePanel != null)
                {
                    NGUITools.SetActive(oneChancePanel.gameObject, true);
                }
            }
		}

        /// <summary>
        /// Shows only the badge whose number matches league (1, 2 or 3) and hides the others, so
        /// any other value hides all three. SetActive is skipped while a badge already has the
        /// wanted state, which keeps the per-frame call from Update cheap.
        /// </summary>
        private void ShowLeague(int league)
        {
            if(GoldLeague != null && GoldLeague.gameObject.activeInHierarchy != (league == 1))
            {
                NGUITools.SetActive(GoldLeague.gameObject, league == 1);
            }

            if(SilverLeague != null && SilverLeague.gameObject.activeInHierarchy != (league == 2))
            {
                NGUITools.SetActive(SilverLeague.gameObject, league == 2);
            }

            if(BronzeLeague != null && BronzeLeague.gameObject.activeInHierarchy != (league == 3))
            {
                NGUITools.SetActive(BronzeLeague.gameObject, league == 3);
            }
        }
	}
}
