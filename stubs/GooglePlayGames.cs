// Stand-in for the Google Play Games plug-in (namespace GooglePlayGames), a sign-in service that is
// not rebuilt: signing in succeeds, unless the environment variable OFFLINE is 1 (no connection);
// the achievements reported while signed in are kept for this run, and the achievements UI prints them.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();
        public readonly List<string> achievements = new List<string>();

        public bool authenticated { get; private set; }

        public ILocalUser localUser
        {
            get { return this; }
        }

        public static void Activate()
        {
            Social.Active = Instance;
        }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = Environment.GetEnvironmentVariable("OFFLINE") != "1";
            callback(authenticated);
        }

        public void SignOut()
        {
            authenticated = false;
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (authenticated && !achievements.Contains(achievementID)) { achievements.Add(achievementID); }
            callback(authenticated);
        }

        public void ShowAchievementsUI()
        {
            Console.WriteLine("Achievements: " + string.Join(", ", achievements));
        }
    }
}
