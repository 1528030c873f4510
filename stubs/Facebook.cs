// Stand-in for the Facebook SDK (a sign-in service, not rebuilt): init and login succeed and call back, a feed
// post prints what it would post.
using System;
using System.Collections.Generic;

public class FBResult { }

public static class FB {
	public static bool IsInitialized, IsLoggedIn;

	public static void Init (Action onInitComplete, Action<bool> onHideUnity, string authResponse) {
		IsInitialized = true;
		onInitComplete ();
	}

	public static void Login (string scope, Action<FBResult> callback) {
		IsLoggedIn = true;
		callback (new FBResult ());
	}

	public static void Feed (string toId, string link, string linkName, string linkCaption, string linkDescription, string picture,
		string mediaSource, string actionName, string actionLink, string reference, Dictionary<string, string[]> properties) {
		Console.WriteLine ("facebook feed: " + link + " | " + linkName + " | " + linkDescription + " | " + picture);
	}
}
