// Stand-in for the Google Play Games plug-in: a local sign-in whose player comes from settings the host fills.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {
	public class PlayGamesPlatform : ISocialPlatform {
		// The signed-in player's id and name (settings; with no id, sign-in fails).
		public static string PlayerId;
		public static string PlayerName;

		private static PlayGamesPlatform instance;

		private readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

		public static PlayGamesPlatform Instance {
			get {
				if (instance == null)
					instance = new PlayGamesPlatform();
				return instance;
			}
		}

		// Makes Play Games the platform behind Social.
		public static PlayGamesPlatform Activate() {
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser {
			get { return user; }
		}

		public void SignOut() {
			user.SignOut();
		}
	}

	internal class PlayGamesLocalUser : ILocalUser {
		private bool signedIn;
		private string userId = "";
		private string name = "";

		public bool authenticated {
			get { return signedIn; }
		}

		public string id {
			get { return userId; }
		}

		public string userName {
			get { return name; }
		}

		public bool underage {
			get { return false; }
		}

		// Succeeds when PlayGamesPlatform.PlayerId is set; the callback runs at once.
		public void Authenticate(Action<bool> callback) {
			if (!string.IsNullOrEmpty(PlayGamesPlatform.PlayerId)) {
				signedIn = true;
				userId = PlayGamesPlatform.PlayerId;
				name = string.IsNullOrEmpty(PlayGamesPlatform.PlayerName) ? PlayGamesPlatform.PlayerId : PlayGamesPlatform.PlayerName;
			} else {
				SignOut();
			}
			if (callback != null)
				callback(signedIn);
		}

		internal void SignOut() {
			signedIn = false;
			userId = "";
			name = "";
		}
	}
}
