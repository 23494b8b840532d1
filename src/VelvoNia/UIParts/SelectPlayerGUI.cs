/*
 * Shows a local and a server player side by side. Assigning LocalPlayer or ServerPlayer fills that
 * side's photo, rank, name and number labels at once, or shows "Loading ..." placeholders for
 * null. Update then polls every frame and rewrites widgets only when their values change. Local
 * coins and score come from CloudPrefsWrapper and ScorePrefs, while the server side reads
 * cloudData and scoreData and falls back to the money and score fields while those are null.
 */
using UnityEngine;
using VelvoNia.Helpers;
using VelvoNia.Wrappers;
using VelvoNia.Objects;
using CodeStage.AntiCheat.ObscuredTypes;

namespace VelvoNia.UIParts
{
	public class SelectPlayerGUI : MonoBehaviour 
	{		
		public UITexture PhotoLocalTexture;
		public UILabel RankValueLocalLabel;
		public UILabel RankNameLocalLabel;
		public UITexture RankLocalTexture;
		public EmojiLabel NameLocalLabel;
		public UILabel MoneyLocalLabel;
        public UILabel ScoreLocalLabel;
		public UIButton LoginLocalButton;
        public UILabel SocialTypeLabel;
		
		public UITexture PhotoSocialTexture;
		public UILabel RankValueSocialLabel;
		public UILabel RankNameSocialLabel;
		public UITexture RankSocialTexture;
		public EmojiLabel NameSocialLabel;
		public UILabel MoneySocialLabel;
		public UILabel ScoreSocialLabel;
		public UIButton LoginSocialButton;
		public UIButton MergeButton;

		public bool dataUploading = false;

		public CloudList cloudData;
		public ScoreList scoreData;

		/// <summary>
		/// -1 marks money and score as not yet known; ServerPlayer resets them to -1, and OnEnable
		/// sets them from the server lists or to 2000 coins and 0 score.
		/// </summary>
		int money = -1;
		int score = -1;

		/// <summary>
		/// Server XP from the previous frame; OnEnable resets it to -1 so the first Update after
		/// enabling refreshes the rank widgets for any non-negative XP.
		/// </summary>
		private float last_server_xp = -1;

		SocialPlayerInfo localPlayer = null;
		public SocialPlayerInfo LocalPlayer
		{
			get
			{
				return localPlayer;
			}
			set
			{
				localPlayer = value;

			    if (value != null)
				{
					if(PhotoLocalTexture != null)
						PhotoLocalTexture.mainTexture = value.Photo;

					if(RankLocalTexture != null)
						RankLocalTexture.mainTexture = PhotoLoader.GetRankPhoto(value.Rank);

					if(NameLocalLabel != null)
						NameLocalLabel.EmojiText = value.Name;
					if(MoneyLocalLabel != null)
                        MoneyLocalLabel.text = CloudPrefsWrapper.GetInt("player_coins", 2000).ToString();

                    if(ScoreLocalLabel != null)
                        ScoreLocalLabel.text = ScorePrefs.GetInt(ScoreTypes.Campaign.ToString()).ToString();

					if(RankValueLocalLabel != null)
                        RankValueLocalLabel.text = value.Rank.ToString();

					if(RankNameLocalLabel != null)
						RankNameLocalLabel.text = PhotoLoader.GetRankName(value.Rank);
				}
				else
				{
					if(PhotoLocalTexture != null)
						PhotoLocalTexture.mainTexture = null;
					
					if(RankLocalTexture != null)
						RankLocalTexture.mainTexture = null;
					
					if(NameLocalLabel != null)
						NameLocalLabel.EmojiText = string.Empty;
					
					if(MoneyLocalLabel != null)
						MoneyLocalLabel.text = "Loading ...";

                    if(ScoreLocalLabel != null)
                        ScoreLocalLabel.text = "Loading ...";
					
					if(RankValueLocalLabel != null)
						RankValueLocalLabel.text = "Loading ...";

					if(RankNameLocalLabel != null)
						RankNameLocalLabel.text = "Loading ...";
				}
			}

		}
		
		SocialPlayerInfo serverPlayer = null;
		public SocialPlayerInfo ServerPlayer
		{
			get
			{
				return serverPlayer;
			}
			set
			{
				// Assigning a server player drops cloudData and scoreData and resets money and
				// score, so values from an earlier player are not kept; the lists must be assigned
				// after this setter, not before.
				serverPlayer = value;
				cloudData = null;
				scoreData = null;
				
				money = -1;
				score = -1;
				
				if (value != null)
				{
					if(PhotoSocialTexture != null)
						PhotoSocialTexture.mainTexture = value.Photo;
					
					if(RankSocialTexture != null)
						RankSocialTexture.mainTexture = PhotoLoader.GetRankPhoto(value.Rank);
					
					if(NameSocialLabel != null)
						NameSocialLabel.EmojiText = value.Name;
					
					if(RankValueSocialLabel != null)
						RankValueSocialLabel.text = value.Rank.ToString();
					
					if(RankNameSocialLabel != null)
						RankNameSocialLabel.text = PhotoLoader.GetRankName(value.Rank);
				}
				else
				{
					if(PhotoSocialTexture != null)
						PhotoSocialTexture.mainTexture = null;
					
					if(RankSocialTexture != null)
						RankSocialTexture.mainTexture = null;
					
					if(NameSocialLabel != null)
						NameSocialLabel.EmojiText = string.Empty;
					
					if(RankValueSocialLabel != null)
						RankValueSocialLabel.text = "Loading ...";
					
					if(RankNameSocialLabel != null)
						RankNameSocialLabel.text = "Loading ...";
				}
					
				// Money and score show "Loading ..." in both cases, because their numbers are
				// filled in by Update.
				if(MoneySocialLabel != null)
					MoneySocialLabel.text = "Loading ...";
				
				if(ScoreSocialLabel != null)
					ScoreSocialLabel.text = "Loading ...";
			}
		}

		public bool gamecenterConflict {get;set;}
        public bool facebookConflict {get;set;}
        public bool versionConflict {get;set;}


		/// <summary>
		/// Seeds the server-side fallback values from the lists when present, and otherwise with
		/// 2000 coins and 0 score.
		/// </summary>
		void OnEnable()
		{
			if (cloudData != null)
			{
                money = cloudData.GetInt("player_coins", 2000);
			}
            else
            {
                Helpers.Logger.LogInfo("Setting money == 2000");
                money = 2000;
            }
			
			if (scoreData != null)
			{
				score = scoreData.GetInt(ScoreTypes.Campaign, 0);
			}
            else
            {
                score = 0;
            }

			last_server_xp = -1;
		}
		
		void Update()
		{
			if (localPlayer != null)
			{
				// Without GlobalEx.player the local XP is treated as 0.
				float local_xp = 0;
				if (GlobalEx.player != null)
				{
					local_xp = GlobalEx.player.XP;
				}

				// XP is written back before Rank is read, so the rank photo, name and number match
				// the new XP.
				if (localPlayer.XP != local_xp)
				{
					localPlayer.XP = local_xp;
						
					if(RankLocalTexture != null)
						RankLocalTexture.mainTexture = PhotoLoader.GetRankPhoto(localPlayer.Rank);
					
					if(RankNameLocalLabel != null)
						RankNameLocalLabel.text = PhotoLoader.GetRankName(localPlayer.Rank);
					
					if(RankValueLocalLabel != null)
						RankValueLocalLabel.text = localPlayer.Rank.ToString();
				}
				
				// A null photo keeps the current texture rather than clearing it.
				if( PhotoLocalTexture != null && localPlayer.Photo != null && PhotoLocalTexture.mainTexture != localPlayer.Photo )
					PhotoLocalTexture.mainTexture = localPlayer.Photo;
				
				if(NameLocalLabel != null && NameLocalLabel.original_text != localPlayer.Name)
					NameLocalLabel.EmojiText = localPlayer.Name;

				// Each label is compared with the current value first and reassigned only when the
				// text differs.
				if(MoneyLocalLabel != null)
				{
                    if( MoneyLocalLabel.text != CloudPrefsWrapper.GetInt("player_coins", 2000).ToString())
						MoneyLocalLabel.text = CloudPrefsWrapper.GetInt("player_coins", 2000).ToString();
				}

				if( ScoreLocalLabel != null)
				{
					if(ScoreLocalLabel.text != ScorePrefs.GetInt( ScoreTypes.Campaign.ToString() ).ToString())
						ScoreLocalLabel.text = ScorePrefs.GetInt( ScoreTypes.Campaign.ToString() ).ToString();
				}
			} 	
			
			
			// Keeps money and score equal to the server lists while those lists exist.
			if(cloudData != null)
			{
                if (money != cloudData.GetInt("player_coins", 2000))
				{
                    money = cloudData.GetInt("player_coins", 2000);
				}
			}
			
			if(scoreData != null)
			{
				if (score != scoreData.GetInt(ScoreTypes.Campaign, 0))
				{
					score = scoreData.GetInt(ScoreTypes.Campaign, 0);
				}				
			}

			
			if (serverPlayer != null)
			{
				// Rank widgets refresh only on a frame where XP differs from the last seen value;
				// last_server_xp is then updated on every frame.
				if (serverPlayer.XP != last_server_xp)
				{										
					if(RankSocialTexture != null)
						RankSocialTexture.mainTexture = PhotoLoader.GetRankPhoto(serverPlayer.Rank);
					
					if(RankValueSocialLabel != null)
						RankValueSocialLabel.text = serverPlayer.Rank.ToString();
					
					if(RankNameSocialLabel != null)
						RankNameSocialLabel.text = PhotoLoader.GetRankName(serverPlayer.Rank);
				}
				
				last_server_xp = serverPlayer.XP;
				
				if( PhotoSocialTexture != null && serverPlayer.Photo != null && PhotoSocialTexture.mainTexture != serverPlayer.Photo )
					PhotoSocialTexture.mainTexture = serverPlayer.Photo;
				
				if(NameSocialLabel != null && NameSocialLabel.original_text != serverPlayer.Name)
					NameSocialLabel.EmojiText = serverPlayer.Name;				
				
				if (cloudData != null)
				{
					if(MoneySocialLabel != null)
					{
						if( MoneySocialLabel.text != cloudData.GetInt("player_coins", 2000).ToString() )
						MoneySocialLabel.text = cloudData.GetInt("player_coins", 2000).ToString();
					}
				}
				else
				{
					// Without cloudData the money field is shown instead.
					if(MoneySocialLabel != null)
						MoneySocialLabel.text = money.ToString();
				}

				if(scoreData != null)
				{
					if( ScoreSocialLabel != null)
					{
						if(ScoreSocialLabel.text != scoreData.GetInt( ScoreTypes.Campaign.ToString() ).ToString())
							ScoreSocialLabel.text = scoreData.GetInt( ScoreTypes.Campaign.ToString() ).ToString();
					}
				}
				else
				{
					if( ScoreSocialLabel != null)
						ScoreSocialLabel.text = score.ToString();
				}
			}
			else
			{
				// With no server player, the server side shows the fallback money and score, plus
				// rank 1 and its rank name.
				if(MoneySocialLabel != null)
					MoneySocialLabel.text = money.ToString();
				
				if(ScoreSocialLabel != null)
					ScoreSocialLabel.text = score.ToString();
				
				if(RankValueSocialLabel != null)
					RankValueSocialLabel.text = "1";
				
				if(RankNameSocialLabel != null)
					RankNameSocialLabel.text = PhotoLoader.GetRankName(1);
			}
		}
	}
}
