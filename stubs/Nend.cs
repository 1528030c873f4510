// Stand-in for the Nend ad SDK (an ad service, not rebuilt): the banner and interstitial print what they would do.
using System;
using UnityEngine;

namespace NendUnityPlugin.Common {

	public enum Gravity { TOP, BOTTOM }

	public static class NendUtils {
		public static NendUnityPlugin.AD.NendAdBanner GetBannerComponent (string name) {
			return GameObject.Find (name).GetComponent<NendUnityPlugin.AD.NendAdBanner> ();
		}
	}
}

namespace NendUnityPlugin.AD {

	public class NendAdBanner : MonoBehaviour {
		public void Show () { Console.WriteLine ("banner: show"); }
		public void Hide () { Console.WriteLine ("banner: hide"); }
		public void ChangeGravity (Common.Gravity[] gravity) { Console.WriteLine ("banner: move to " + string.Join (" ", gravity)); }
	}

	public class NendAdInterstitial {
		public static readonly NendAdInterstitial Instance = new NendAdInterstitial ();
		string apiKey, spotId;

		public void Load (string apiKey, string spotId) {
			this.apiKey = apiKey;
			this.spotId = spotId;
			Console.WriteLine ("interstitial: load " + spotId);
		}

		public void Show () {
			if (spotId != null) Console.WriteLine ("interstitial: show " + spotId);
		}
	}
}
