/*
 * Shows a banner and an about page as two web views, and only opens them after a parental gate
 * accepts. Start sets the user agent, builds the banner and then the about page, hooks splash and
 * tutorial events that switch their GameObjects on and off, and loads both views once. TryToShow
 * subscribes to the gate's callbacks before activating it. Acceptance shows both views, and a
 * decline unsubscribes. A "close" message from the banner hides them, while the about page's
 * messages either open a store entry or hand an http link to the system. _isActive is shared state
 * that gates showing, music toggling and the iOS store path.
 */
using UnityEngine;

public class AboutManager : MonoBehaviour
{
	public GameObject _aboutPageObj;
	public GameObject _bannerObj;
	public SplashScreen _splashScreen;

	public ParentalGate _parentalGate;

	public AppstoreHandler _appStoreHandler;
	
	private UniWebView _aboutPage;
	private UniWebView _banner;

	private int _bannerHeight;

	/// <summary>
	/// Guards LoadAbout so the two web views are loaded at most once.
	/// </summary>
	private bool _hasLoaded = false;
	/// <summary>
	/// Set by TryToShow before the gate opens, and cleared on a decline or a close.
	/// </summary>
	private bool _isActive;
	/// <summary>
	/// Written by ProcessLinkForID and read by ShowApp.
	/// </summary>
	private string _productID;

	private void Start()
	{
		this._hasLoaded = false;
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			UniWebView.SetUserAgent("Unity_iOS");
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			UniWebView.SetUserAgent("Unity_Android");
		}
		// SetupBanner must run first, because SetupAbout uses the _bannerHeight it computes.
		SetupBanner();
		SetupAbout(); 
		EventManager.instance._SplashScreenStartedEvent += ActivateAboutPage;
		EventManager.instance._TutorialStartedEvent += DeactivateAboutPage;
		LoadAbout ();
	}

	private void SetupBanner()
	{
		_banner = _bannerObj.AddComponent<UniWebView>();
		
		int numViews = 2;

		// Any device other than this generation divides the screen height by 2.
		if (UnityEngine.iOS.Device.generation == UnityEngine.iOS.DeviceGeneration.iPhone6Plus)
		{	
			numViews = 3;
		}

		// Integer division happens before the float scale. For example, a height of 1920 with 2
		// views gives 960 * 0.075 = 72, so the banner's third inset is 960 - 72 = 888 and the
		// about page's first inset is 72.
		_bannerHeight = Mathf.FloorToInt((Screen.height  / numViews) * 0.075f);
		_banner.insets = new UniWebViewEdgeInsets(0, 0, (Screen.height / numViews) -  _bannerHeight, 0);
		
		// Spaces are escaped so that a streaming assets path containing spaces is still a valid
		// URL.
		string url = (Application.streamingAssetsPath + "/HTML/Banner/Index.html").Replace(" ", "%20");
		
		_banner.url = url;
		_banner.OnReceivedMessage += OnReceivedClose;
	}
	
	private void SetupAbout()
	{
		_aboutPage = _aboutPageObj.AddComponent<UniWebView>();
		_aboutPage.insets = new UniWebViewEdgeInsets(_bannerHeight, 0, 0, 0);
		_aboutPage.url = "https://s3-eu-west-1.amazonaws.com/galtanix/superhero/galtanix/Index.html";
		// Registering the http scheme makes http links arrive as messages in OnReceivedLink, which
		// opens them with Application.OpenURL.
		_aboutPage.AddUrlScheme("http");
		_aboutPage.OnReceivedMessage += OnReceivedLink;
	}

	private void LoadAbout()
	{
		if (!_hasLoaded)
		{
			_aboutPage.Load();
			_banner.Load ();
			_hasLoaded = true;
		}
	}
	
	private void ShowAbout()
	{
		if (_isActive)
		{
		AudioManager.instance.ButtonClick ();
		LoadAbout();
		_aboutPage.Show();
		_banner.Show ();
		UniWebView.SetUserAgent(Application.platform == RuntimePlatform.Android ? "Unity_Android" : "Unity_iOS"); // make sure user agent is correct
		_appStoreHandler.ViewClosedEvent += FromAppStoreToAbout;
		}
	}

	public void TryToShow()
	{
		// DeclinedAged and OnReceivedClose remove these same handlers again.
		_parentalGate.AcceptedCallbackEvent += ShowAbout;
		_parentalGate.DeclinedCallbackEvent += DeclinedAged;
		_isActive = true;
		_parentalGate.Activate();
	}

	void DeclinedAged()
	{
		_isActive = false;
		_parentalGate.AcceptedCallbackEvent -= ShowAbout;
		_parentalGate.DeclinedCallbackEvent -= DeclinedAged;
	}

	void OnReceivedClose(UniWebView webView, UniWebViewMessage message)
	{
		// Only the exact path "close" hides the views and unsubscribes; any other banner message
		// is ignored.
		if (string.Equals(message.path, "close"))
		{
			_parentalGate.AcceptedCallbackEvent -= ShowAbout;
			_parentalGate.DeclinedCallbackEvent -= DeclinedAged;
			_appStoreHandler.ViewClosedEvent -= FromAppStoreToAbout;
			CloseAbout();
			_isActive = false;

		}
	}

	void OnReceivedLink(UniWebView webView, UniWebViewMessage message)
	{
		Debug.Log (message.rawMessage);
		// Messages in the uniwebview scheme must carry an "iTunes" argument, whose last path
		// segment becomes the product ID.
		if(message.scheme == "uniwebview")
		{
			// it is one of our message from javascript;
			ProcessLinkForID(message.args["iTunes"]);
			ShowApp();
		}
		else if (message.scheme == "http")
		{
			Application.OpenURL(message.rawMessage);
		}
	}

	void ProcessLinkForID(string _link)
	{
		char[] delimiterChars = {'/'};
		string[] _array = _link.Split(delimiterChars);
		// Takes the last path segment and drops its first two characters. For example, a link
		// ending in "/ab123" gives "123". A segment shorter than two characters throws.
		_productID = _array[_array.Length - 1].Remove(0, 2);
	}

	void NotOldEnough()
	{
		if (_isActive)
		{
		ShowAbout();
		}
	}
	
	void HideAbout()
	{
		_banner.Hide();
		_aboutPage.Hide();
	}

	void FromAppStoreToAbout()
	{
		if (_isActive)
		{
			AudioManager.instance.PauseMusicToggle (0.5f);
		}
	}

	void ShowApp()
	{
		// Android always opens the store, while iOS does so only while the page is active.
		if(Application.platform == RuntimePlatform.Android || (Application.platform == RuntimePlatform.IPhonePlayer && _isActive))
		{
			Singleton<AppstoreHandler>.Instance.openAppInStore(_productID);
			// Toggles the music; FromAppStoreToAbout toggles it again when the store view's close
			// event fires.
			AudioManager.instance.PauseMusicToggle (0.5f);
		}
	}

	void CloseAbout()
	{
		AudioManager.instance.ButtonClick ();
		HideAbout ();
	}

	void ActivateAboutPage()
	{
		// Runs on the splash screen event; the tutorial event reverses it in DeactivateAboutPage.
		_bannerObj.SetActive (true);
		_aboutPageObj.SetActive (true);
	}

	void DeactivateAboutPage()
	{
		_bannerObj.SetActive (false);
		_aboutPageObj.SetActive (false);
	}

}
