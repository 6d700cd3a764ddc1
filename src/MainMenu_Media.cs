using UnityEngine;

/// <summary>
/// Simple script to send the player to our social media pages from an NGUI
/// button. The app link is tried first, then the page is opened in the
/// browser.
/// </summary>
public class MainMenu_Media : MonoBehaviour 
{
	/// <summary>
	/// Chooses which app link and web page pair OnClick opens. It is set per button in the
	/// inspector.
	/// </summary>
	public enum App
	{
		facebook,
		twitter,
		instagram
	}
	
	public App app;
	
	private string facebookApp = "fb://page/examplegamepage";
	private string facebookAddress = "http://facebook.com/examplegamepage";
	
	private string twitterApp = "twitter://user?screen_name=examplestudio";
	private string twitterAddress = "http://twitter.com/examplestudio";
	
	private string instagramApp = "instagram://user?username=examplegamepage";
	private string instagramAddress = "http://instagram.com/examplegamepage";
	
	private void OnClick()
	{
		switch (app)
		{
		case App.facebook:
			OpenFacebookPage();
			break;
		case App.twitter:
			OpenTwitterPage();
			break;
		case App.instagram:
			OpenInstagramPage();
			break;
		}
	}
	
	/// <summary>
	/// The app link is opened first. The web address follows when the measured gap is at most one
	/// second; real time is read, since frame time does not move within this call.
	/// </summary>
	private void OpenFacebookPage()
	{
		float preOpenTime = Time.realtimeSinceStartup;
		
		Application.OpenURL(facebookApp);
		
		if (Time.realtimeSinceStartup - preOpenTime <= 1.0f)
		{
			Application.OpenURL(facebookAddress);
		}
	}

	private void OpenTwitterPage()
	{
		float preOpenTime = Time.realtimeSinceStartup;
		
		Application.OpenURL(twitterApp);
		
		if (Time.realtimeSinceStartup - preOpenTime <= 1.0f)
		{
			Application.OpenURL(twitterAddress);
		}
	}
	
	private void OpenInstagramPage()
	{
		float preOpenTime = Time.realtimeSinceStartup;
		
		Application.OpenURL(instagramApp);
		
		if (Time.realtimeSinceStartup - preOpenTime <= 1.0f)
		{
			Application.OpenURL(instagramAddress);
		}
	}
}
