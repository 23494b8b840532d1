/*
 * Carries the fields of a Facebook feed post as public strings that default to empty, plus an
 * optional property dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VelvoNia.Helpers
{
	public class FBFeedObject
	{
		
		/// <summary>
		/// The getter returns null unless IncludeFeedProperties is true; the setter stores the
		/// value either way.
		/// </summary>
		public Dictionary<string, string[]> FeedProperties
		{
			get
			{
				if(IncludeFeedProperties)
					return feedProperties;
				
				return null;
			}
			
			set
			{
				feedProperties = value;
			}
		}
		
		
		public string FeedToId = String.Empty;
		public string FeedLink = String.Empty;
		public string FeedLinkName = String.Empty;
		public string FeedLinkCaption = String.Empty;
		public string FeedLinkDescription = String.Empty;
		public string FeedPicture = String.Empty;
		public string FeedMediaSource = String.Empty;
		public string FeedActionName = String.Empty;
		public string FeedActionLink = String.Empty;
		public string FeedReference = String.Empty;
		public bool IncludeFeedProperties = false;
		
		Dictionary<string, string[]> feedProperties =
			new Dictionary<string, string[]>();
	}
}
