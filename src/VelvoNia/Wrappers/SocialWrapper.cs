/*
 * Abstract base for social service wrappers: subclasses provide login, logout, friends, player
 * info, achievements and score submission, while the leaderboard and achievements UI hooks default
 * to doing nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VelvoNia.Objects;
using VelvoNia.Helpers;
using VelvoNia.Wrappers;

namespace VelvoNia.Wrappers
{
    public abstract class SocialWrapper : ISocialWrapper
    {
        public static int photoSize = 200;
        public List<SocialPlayerInfo> Friends { get; set; }

        public SocialPlayerInfo Player { get; set; }
        public bool FriendsInfoLoaded = false;
        public bool login_waiting = false;

        /// <summary>
        /// Returns false by default and ignores assignments; SaveItemsToDB checks it together with
        /// IsLoggedIn before sending scores.
        /// </summary>
        virtual public bool IsLoggedOut { get { return false; } set{} }
        abstract public bool IsLoggedIn { get; }

        abstract public void LogIn(Action callback);
        abstract public void LogOut();

        abstract public void LoadFriends(Action callback);
        abstract public void LoadPlayerInfo(Action<SocialPlayerInfo> callback);

        virtual public void ShowLeaderboardUI() {}
        virtual public void ShowAchievementsUI() {}

        abstract public void SendAchievement(string achievementName, int percentage);
        abstract public void SendScore(string boardId, string scoreValue);
    }
}
