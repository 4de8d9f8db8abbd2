using System.Net.NetworkInformation;
using System.Collections;
using UnityEngine;

public class OnlineController : MonoBehaviourSingleton<OnlineController>
{
	const string secretKey = "YOUR_SECRET_KEY";

	const string tableScore = "score";
	const string hostAddress = "http://games.example/portal/";
	const string urlAddScore = hostAddress + "pikachu/addscore.php?";
	const string urlGetRank = hostAddress + "pikachu/getrank.php?";	
	const string urlGetInfo = hostAddress + "pikachu/getinfo.php?";
	static bool infoAsked = false;

	/// <summary>
	/// The server settings and the country are asked once per run, since GetInfo adds to static lists.
	/// </summary>
	void Start()
	{
		if (!infoAsked)
		{
			infoAsked = true;
			StartCoroutine(GetInfo());
			StartCoroutine(OnlineUtil.DetectCountry());
		}
	}
	
	public IEnumerator AddScore()
	{
		// This starts the named upload and returns after one frame, without waiting for the upload
		// to finish.
		StartCoroutine (AddScore (string.Empty));
		
		yield return null;
	}
	
	public IEnumerator AddScore(string name) 
	{
		string uid = Util.UID ();
		int level = Player.Instance.Level;
		bool reset = false;
		
		// The hash covers the unescaped name and these values in this exact order, with the bool
		// written as "False". Reordering or altering any part changes the hash.
		string hash = Util.Md5Sum (uid+name+level+reset+tableScore + secretKey);
		string post_url = urlAddScore + "UID=" + uid + "&Name=" + System.Uri.EscapeDataString(name) + "&Level=" + level + "&Reset=" + reset +  "&Table=" + tableScore + "&Hash=" + hash;

		// Post the URL to the site and create a download object to get the result.
		WWW hs_post = new WWW(post_url);
		yield return hs_post; // Wait until the download is done
		if (hs_post.error != null)
		{
			Debug.LogError("There was an error : " + post_url + "  - with error:" + hs_post.error);
		}
	}
	
	public IEnumerator GetRank()
	{
		string uid = Util.UID ();
		string hash = Util.Md5Sum (uid + tableScore + secretKey);
		string post_url = urlGetRank + "UID=" + uid + "&Table=" + tableScore + "&Hash=" + hash;
		
		// Post the URL to the site and create a download object to get the result.
		WWW hs_post = new WWW(post_url);
		yield return hs_post; // Wait until the download is done
		if (hs_post.error != null)
		{
			print("There was an error : " + post_url + "  - with error:" + hs_post.error);
		}
		else
		{
			PanelRankingControl.Instance.FetchRank(hs_post.text);
		}
	}
	
	public IEnumerator GetInfo()
	{
		string post_url = urlGetInfo + "Game=" + Define.Game + "&Package=" + Define.PackageName ();
		
		// Post the URL to the site and create a download object to get the result.
		WWW hs_post = new WWW(post_url);
		yield return hs_post; // Wait until the download is done
		if (hs_post.error != null)
		{
			Debug.LogError("There was an error : " + post_url + "  - with error:" + hs_post.error);
		}
		else
		{
			int num = -1;	
			// Only a positive value from the matching row replaces BASE_TIME. Otherwise the
			// current value stays.
			if( Define.HardMode == true )
			{
				Util.SplitRow(hs_post.text, "BaseTimeHard=", out num);          
				if( num > 0 )
					Player.Instance.BASE_TIME = num;            
			}
			else
			{
				Util.SplitRow(hs_post.text, "BaseTimeEasy=", out num);
				if( num > 0 )
					Player.Instance.BASE_TIME = num;				
			}						
			
			string strText = string.Empty;
			
			//AdmodBannerID
			Util.SplitRow(hs_post.text, "AdmodBannerID=", out strText);
			if( strText != null && strText != string.Empty) 	           
				Player.Instance.AdmodBannerID = strText;
			
			//AdmodInterstitialID
			Util.SplitRow(hs_post.text, "AdmodInterstitialID=", out strText);
			if( strText != null && strText != string.Empty) 	           
				Player.Instance.AdmodInterstitialID = strText;
			
			//List Url game Store
			Util.SplitRow(hs_post.text, "ListUrlStoreGamePromotion=", out strText);
			if( strText != null && strText != string.Empty) 	 
			{
				// For example, "a|b" gives two entries. Each entry is appended to a static list,
				// so a second call would duplicate them.
				string[] listUrl = strText.Split('|');
				for(int i = 0; listUrl != null && i < listUrl.Length; i++)
				{
					PromotionGame.ListUrlStoreGamePromotion.Add(listUrl[i]);
				}
			}
			
			//List icon Game
			Util.SplitRow(hs_post.text, "ListUrlIconGamePromotion=", out strText);
			if( strText != null && strText != string.Empty) 	 
			{
				string[] listUrl = strText.Split('|');
				for(int i = 0; listUrl != null && i < listUrl.Length; i++)
				{
					// The empty sprite reserves slot i before the download starts, so
					// GetSpriteGamePromotion can assign by index whatever order the downloads
					// finish in.
					PromotionGame.ListSpriteGamePromotion.Add(new Sprite());
					StartCoroutine(GetSpriteGamePromotion(listUrl[i], i));
				}
			}
			// This saves once the rows are read, before any icon download finishes.
			Player.Save ();
		}
	}
	
	private IEnumerator GetSpriteGamePromotion(string url, int id)
	{          
		WWW imageURLWWW = new WWW(url);    
		yield return imageURLWWW;
		// If the download yields no texture, the slot keeps its empty sprite.
		if (imageURLWWW.texture != null ) 
		{
			//Convert Texture To Sprite
			Sprite sprite = Sprite.Create (imageURLWWW.texture, new Rect (0, 0, imageURLWWW.texture.width, imageURLWWW.texture.height), Vector2.zero);
			//Add To List Icon Game Promotion
			PromotionGame.ListSpriteGamePromotion[id] = sprite;
		}
	}
}
