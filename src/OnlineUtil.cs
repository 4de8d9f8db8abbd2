/*
 * Network helpers run as coroutines: one reads country_name from a JSON lookup into the player,
 * the other probes for internet access and reports a bool through the callback.
 */
using System;
using System.Collections;
using System.Net;
using UnityEngine;

public class OnlineUtil {

	public static IEnumerator DetectCountry () {
		string post_url = "http://freegeoip.net/json/";
		// Post the URL to the site and create a download object to get the result.
		WWW hs_post = new WWW(post_url);
		yield return hs_post; // Wait until the download is done
		// On a request error the player's country is left unchanged.
		if (hs_post.error != null)
		{
			yield break;
		}
		
		SimpleJSON.JSONNode N = SimpleJSON.JSONNode.Parse(hs_post.text);
		string country_name = N["country_name"];
		if( country_name != null) {
			Player.Instance.SetCountry(country_name);
		}
		
		yield return null;
	}
	
	public static IEnumerator CheckConnection(CheckConnectionCallback callback) {
		bool hasConnection = false;
		// Both probes run synchronously before the first yield, so the caller's frame waits; any
		// exception just means no connection.
		try {
			using( WebClient testClient = new WebClient() ) {
				using( System.IO.Stream testStream = testClient.OpenRead("http://www.google.com") ) {
					hasConnection = true;
				}
			}
		} catch {
		}
		
		// Only when the first probe fails, one of the two other sites is picked at random and must
		// answer OK within five seconds.
		if( !hasConnection ) {
			string[] urls = {"http://www.microsoft.com", "http://www.apple.com"};
			string url = urls[UnityEngine.Random.Range(0, urls.Length)];
			try {
				HttpWebRequest webReq = (HttpWebRequest)HttpWebRequest.Create (url);
				webReq.Timeout = 5000;
				webReq.Credentials = CredentialCache.DefaultNetworkCredentials;
				
				HttpWebResponse httpResp = (HttpWebResponse)webReq.GetResponse ();
				if ( httpResp.StatusCode == HttpStatusCode.OK )
				{
					hasConnection = true;
				}
				httpResp.Close();
			} catch {
			}
		}
		
		callback(hasConnection);
		
		yield return null;
	}
}

public delegate void CheckConnectionCallback(bool hasConnection);
