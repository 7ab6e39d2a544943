// Stand-in for the Chartboost ads plug-in: no ad is ever cached, so none is shown.
using System;
using UnityEngine;

namespace ChartboostSDK {
	// A named place in the game where an ad may show.
	public class CBLocation {
		public static readonly CBLocation MainMenu = new CBLocation("Main Menu");

		private readonly string name;

		private CBLocation(string name) {
			this.name = name;
		}

		public override string ToString() {
			return name;
		}
	}

	public static class Chartboost {
		// Never raised: no ad is ever cached or shown.
#pragma warning disable CS0067
		public static event Action<CBLocation> didDismissInterstitial;
		public static event Action<CBLocation> didCacheMoreApps;
		public static event Action<CBLocation> didDismissMoreApps;
		public static event Func<CBLocation, bool> shouldDisplayInterstitial;
		public static event Func<CBLocation, bool> shouldDisplayMoreApps;
#pragma warning restore CS0067

		// A cache request never completes (no ad network here), so no did-cache event follows.
		public static void cacheInterstitial(CBLocation location) {
			Debug.Log("Chartboost: cacheInterstitial " + location + " (no ads here)");
		}

		public static void cacheMoreApps(CBLocation location) {
			Debug.Log("Chartboost: cacheMoreApps " + location + " (no ads here)");
		}

		public static bool hasInterstitial(CBLocation location) {
			return false;
		}

		public static bool hasMoreApps(CBLocation location) {
			return false;
		}

		// Nothing cached, so nothing shows and no should-display or dismiss event is raised.
		public static void showInterstitial(CBLocation location) {
		}

		public static void showMoreApps(CBLocation location) {
		}
	}
}
