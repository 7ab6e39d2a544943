// Stand-in for the Unity engine: Social, the front of the social platform (a plug-in such as Play Games installs its own).
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {
	public static class Social {
		private static ISocialPlatform active;

		// The platform in use; by default a local one on which nobody can sign in.
		public static ISocialPlatform Active {
			get {
				if (active == null)
					active = new LocalPlatform();
				return active;
			}
			set { active = value; }
		}

		public static ILocalUser localUser {
			get { return Active.localUser; }
		}
	}
}

namespace UnityEngine.SocialPlatforms {
	public interface ISocialPlatform {
		ILocalUser localUser { get; }
	}

	public interface ILocalUser {
		bool authenticated { get; }
		string userName { get; }
		string id { get; }
		bool underage { get; }
		void Authenticate(Action<bool> callback);
	}

	// The platform with no account service: Authenticate always reports failure.
	internal class LocalPlatform : ISocialPlatform {
		private readonly LocalUser user = new LocalUser();

		public ILocalUser localUser {
			get { return user; }
		}

		private class LocalUser : ILocalUser {
			public bool authenticated { get { return false; } }
			public string userName { get { return ""; } }
			public string id { get { return "0"; } }
			public bool underage { get { return false; } }

			public void Authenticate(Action<bool> callback) {
				if (callback != null)
					callback(false);
			}
		}
	}
}
