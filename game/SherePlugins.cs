/*
 * Builds a score-share message from the selected level and the total-score text with colons
 * stripped, then posts it to Twitter through UM_ShareUtility with shareTexture, to LINE by opening
 * a URL scheme, or to Facebook as a feed post. The Facebook path chains Init, Login and
 * LoginCallback so the feed is posted only once the SDK is initialised and a user is logged in.
 * OnClick picks the service from the GameObject's name.
 */
using UnityEngine;
using System.Collections.Generic;

public class SherePlugins : MonoBehaviour 
{
    public Texture2D shareTexture;
    public GameManager scoremanager;

	private string
		FeedLink = "",
		FeedLinkName = "",
		FeedLinkDescription = "";
	
	private string FeedPicture = "";

	private Dictionary<string, string[]> FeedProperties = new Dictionary<string, string[]>();

    public void ShareTwitter()
    {
		string playstoreLink = "https://play.google.com/store/apps/details?id=com.lanrovik.JewelryExperiment";

        UM_ShareUtility.TwitterShare(
			"JewelryExperiment " + 
			"ステージ" + LevelSelection.instance.selectedLevel + 
			"で" + scoremanager.txtTotalScore.text.Replace(":", "") +
			" 点GET！" +
			"君もお化けカボチャをやっつけろ！ " + "\n" +
			playstoreLink +
			" #JewelryExperiment" , shareTexture);
    }

    public void ShareLINE()
    {
		string playstoreLink = "https://play.google.com/store/apps/details?id=com.lanrovik.JewelryExperiment";

		string message = 	"JewelryExperiment " + 
							"ステージ" + LevelSelection.instance.selectedLevel +
							"で" + scoremanager.txtTotalScore.text.Replace(":", "") +
							" 点GET！" +
							"君もお化けカボチャをやっつけろ！" + "\n" +
							playstoreLink;
		// EscapeUriString percent-encodes the non-ASCII text, spaces and newline so the message
		// fits in the query string.
		string url = "http://line.me/R/msg/text/?" + System.Uri.EscapeUriString(message);//urlスキーム

		Application.OpenURL(url);
    }

    public void ShareFacebook()
    {
		if(!FB.IsInitialized)
		{
			// Login is passed as the init callback, so the flow resumes once initialisation
			// finishes.
			FB.Init(Login, null, null);
		}else
		{
			Login();
		}
    }

	private void Login()
	{
		if(!FB.IsLoggedIn)
		{
			FB.Login("", LoginCallback);
		}else{
			// Already logged in: the callback is called directly, which is why its result
			// parameter defaults to null.
			LoginCallback();
		}
	}

	private void LoginCallback(FBResult result = null)
	{
		// Checked again because a failed or cancelled login also calls back; nothing is posted
		// then.
		if (FB.IsLoggedIn)
		{
			FeedLink = "https://play.google.com/store/apps/details?id=com.lanrovik.JewelryExperiment";
			FeedLinkName = "JewelryExperiment ";
			FeedLinkDescription = "ステージ" + LevelSelection.instance.selectedLevel + "で" + scoremanager.txtTotalScore.text.Replace(":", "") +
								  " 点GET！君もお化けカボチャをやっつけろ！";
			
			FB.Feed("", FeedLink, FeedLinkName, "", FeedLinkDescription, "https://share-images.example/000_Original/ShareImage/jewelryEx_header.jpg", "", "", "", "", FeedProperties);

			
		}
	}

    public void OnClick()
    {
        Debug.Log("Button click!");
        // Independent checks on the name; a name matching none of them only logs.
        if(gameObject.name == "share_facebook")
        {
            ShareFacebook();
        }

        if (gameObject.name == "share_line")
        {
            ShareLINE();
        }

        if (gameObject.name == "share_twitter")
        {
            ShareTwitter();
        }
    }
}
