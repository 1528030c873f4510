// Stand-in for the share plug-in's UM_ShareUtility (a share service, not rebuilt): prints what it would post.
using System;
using UnityEngine;

public static class UM_ShareUtility {
	public static void TwitterShare (string status, Texture2D texture) {
		Console.WriteLine ("twitter: " + status.Replace ("\n", " "));
	}
}
