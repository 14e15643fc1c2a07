// Stand-in for the Google Play Games sign-in platform. No Google account can be reached here: the
// sign-in succeeds with the account id the host's `google ID` command picked (SignInAccount), and
// fails when none is picked. Own code, written from what the game's scripts call.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        /// <summary>The account the next sign-in gets; null makes sign-in fail.</summary>
        public static string SignInAccount;

        static PlayGamesPlatform instance;
        public static PlayGamesPlatform Instance { get { if (instance == null) instance = new PlayGamesPlatform(); return instance; } }

        readonly LocalUser user = new LocalUser();
        public ILocalUser localUser { get { return user; } }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public void SignOut() { user.id = string.Empty; user.authenticated = false; }

        class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }
            public string id { get; set; }
            public string userName { get { return authenticated ? "Player " + id : string.Empty; } }
            public LocalUser() { id = string.Empty; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = !string.IsNullOrEmpty(SignInAccount);
                id = authenticated ? SignInAccount : string.Empty;
                callback(authenticated);
            }
        }
    }
}
