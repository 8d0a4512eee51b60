/*
 * Shows a Unity ad before loading a named level, or loads the level directly when ads can't run,
 * with a static ABU holding the first instance. GetHtmlFromUrl is separate from the ad flow and
 * fetches the first 80 characters of a web page.
 */
using UnityEngine;
using System.Net;
using System.IO;
using UnityEngine.Advertisements;

public class AdsByUnity : MonoBehaviour {
	public static AdsByUnity ABU;
	private bool TriedToShowAdDuringLevel;

	private float TimeBetweenAds;
	private float TimeSinceLatestAd;

	private void Awake(){
		if (ABU != null) {
			Destroy (this);
		}
		else {
			ABU = this;
		}
		if (Advertisement.isSupported) {
			Advertisement.allowPrecache = true;
			if (Application.platform == RuntimePlatform.Android) {
				Advertisement.Initialize ("YOUR_GAME_ID");
			}
		}
		else {
			Debug.Log ("Platform not supported");
		}
	}

	public void ShowAd(string levelToLoadAfterAd){
		if(Advertisement.isReady() &&Advertisement.isSupported){
			ShowOptions options = new ShowOptions();
			options.pause = true;
			// The level loads from the result callback whatever the result is.
			options.resultCallback = result => {
				Application.LoadLevel(levelToLoadAfterAd);
			};
			
			Advertisement.Show(null, options);
			if(Advertisement.isInitialized == false && Advertisement.isShowing == false){ //The ad system is not running and no ad is showing.
				Application.LoadLevel(levelToLoadAfterAd);
			}
		}
		else{
			Application.LoadLevel(levelToLoadAfterAd);
		}
	}

	//Reads the first characters of the page at an url, empty if it can't be reached
	public string GetHtmlFromUrl(string resource)
	{
		string html = string.Empty;
		var req = WebRequest.Create(resource);
		try
		{
			using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
			{
				// Status codes 200 to 298 count as success; 299 or any other code leaves the
				// result empty.
				bool isSuccess = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200;
				if (isSuccess)
				{
					using (StreamReader reader = new StreamReader(resp.GetResponseStream()))
					{
						char[] cs = new char[80];
						reader.Read(cs, 0, cs.Length);
						// All 80 slots are appended, so a read shorter than 80 leaves trailing
						// '\0' characters in the result.
						foreach (char ch in cs)
						{
							html +=ch;
						}
					}
				}
			}     
		}
		catch
		{
			return string.Empty;
		}
		return html;
	}

}
