using System.Collections.Generic;
using UnityEngine;

public class StoreManager : MonoBehaviour {


	public GameObject _webStoreObj;
	public GameObject _bannerObj;
	public ParentalGate _parentalGate;
	public SplashScreen _splashScreen;
	public GameObject _pretendAppStore;


	private UniWebView _webStore;
	private UniWebView _banner;
	private string _productID;	
	private AppstoreHandler _appStoreHandler;



	private bool _hasLoaded;
	private bool _isActive;
	private int _bannerHeight;






	void Start () {


		_hasLoaded = false;


		// Set Variables
		_appStoreHandler = GetComponent<AppstoreHandler>();



		// Set Up WebView
		UniWebView.SetUserAgent("Unity_iOS");

		// Setup Banner
		SetupBanner();

		// Setup Store
		SetupStore();

		_pretendAppStore.SetActive( false );


		// Subscribe to Events...
		EventManager.instance._SplashScreenStartedEvent += ActivateStore;
		EventManager.instance._TutorialStartedEvent += DeactivateStore;
		
		_parentalGate.AcceptedCallbackEvent += ShowApp;
		_parentalGate.DeclinedCallbackEvent += NotOldEnough;

		_appStoreHandler.ViewClosedEvent += FromAppStoreToStore;



		LoadStore();

	}

	void SetupBanner()
	{
		// Create Banner obj
		_banner = _bannerObj.AddComponent<UniWebView>();

		int _scale;

		if(UnityEngine.iOS.Device.generation == UnityEngine.iOS.DeviceGeneration.iPhoneX) {
			_scale = 3;
		} else {
			_scale = 2;
		}

		// Determine Insets from height of screen, specifically for iPhone X
		_bannerHeight = Mathf.FloorToInt( Screen.height / _scale * 0.075f);

		Debug.Log("Screen Width is : " + Screen.width);
		Debug.Log("Banner Height is : " + _bannerHeight);
		_banner.insets = new UniWebViewEdgeInsets(0, 0 , Screen.height / _scale - _bannerHeight, 0);

		// Load the URL in the Banner
		string _path = Application.streamingAssetsPath + "/HTML/Banner/Index.html";
		_path = _path.Replace(" ", "%20");

		_banner.url = _path;
		
		
		// Triger a callback when the banner onClick Event fires
		_banner.OnReceivedMessage += OnReceivedMessage;
	}


	void SetupStore()
	{
		// Create Store
		_webStore = _webStoreObj.AddComponent<UniWebView>();
		_webStore.insets = new UniWebViewEdgeInsets(_bannerHeight, 0, 0, 0);
		_webStore.url = "https://store.example/store/Store.html";

		// Triger a callback when the Store App Links onCLick Event fires
		_webStore.OnReceivedMessage += OnReceivedLink;

		Debug.Log("User Agent = " + _webStore.userAgent);


	}



	void LoadStore()
	{

		if( _hasLoaded == false) {
			
			_webStore.Load();
			_banner.Load();
			_hasLoaded = true;

		}
	}





	/*------------- From the Webview -------------*/

	// WebView onClick callback for the banner
	void OnReceivedMessage(UniWebView webView, UniWebViewMessage message) {

		Debug.Log(message.rawMessage);

		if(string.Equals(message.path, "close")) {

			CloseStore();
			_isActive = false;
		}
	}


	// WebView onClick callback for the store links
	void OnReceivedLink(UniWebView webView, UniWebViewMessage message) {

		Debug.Log(message.rawMessage);



		// Get Link
		Debug.Log(message.args["iTunes"] );
		Debug.Log("User Agent = " + _webStore.userAgent);
		ProcessLinkForID( message.args["iTunes"] );

		HideStore();
		_parentalGate.Activate();

	
	}


	void ProcessLinkForID( string _link )
	{

		// Separate ID 
		char[] delimiters = {'/'};
		string[] separatedString = _link.Split(delimiters);


		_productID = separatedString[separatedString.Length - 1].Remove( 0, 2 );// remove first two chars "id"

	}



	/*------------- Store, Banner & App Store Functions -------------*/

	public void ShowStore()
	{
		AudioManager.instance.ButtonClick();

		// This function is for the usual Menu button press
		LoadStore();

		_webStore.Show();

		_banner.Show();

		_isActive = true;

		Debug.Log("User Agent = " + _webStore.userAgent);

		UniWebView.SetUserAgent("Unity_iOS");
	}

	void HideStore()
	{
		_banner.Hide();

		_webStore.Hide();
	}

	void ShowApp()
	{
		// Parental Gate for app is accepted, open in app store
		Debug.Log("Here is your lovely App");


		// Do a plaform check so we only call app appstore plugin on iOS or Android
		// Else we pretend to show the app store via another canvas
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {


			if( _isActive == true) {
				Singleton<AppstoreHandler>.Instance.openAppInStore(_productID);
				AudioManager.instance.PauseMusicToggle(0.5f);
			}



		} else if(Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor) {

			if( _isActive == true) {
				_pretendAppStore.SetActive(true);
			}

		}
	}

	void FromAppStoreToStore()
	{

		if( _isActive == true){
			AudioManager.instance.PauseMusicToggle(0.5f);
			ShowStore();
		}

	}


	public void PretendAppStoreClosed()
	{
		// This function is called from the _pretendAppStore button

		if(Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor) {

			_pretendAppStore.SetActive(false);
			ShowStore();
		}

	}





	/*------------- Here to test useragent -------------*/

	void TestForUserAgentNative()
	{
		_webStore.OnEvalJavaScriptFinished += ReportJSUserAgent;

		_webStore.EvaluatingJavaScript("window.navigator.userAgent;");
	}


	void ReportJSUserAgent(UniWebView _view, string _report)
	{
		Debug.Log("JS Report : " + _report);
		_webStore.OnEvalJavaScriptFinished -= ReportJSUserAgent;

	}


	void NotOldEnough()
	{
		// Parental Gate for app is declined, return to the store
		if( _isActive == true) {
			ShowStore();
		}

	}

	void CloseStore()
	{
		// This is called from a button within the store canvas
		AudioManager.instance.ButtonClick();

		HideStore();

	}




	void ActivateStore()
	{

		_bannerObj.SetActive(true);
		_webStoreObj.SetActive(true);
	}


	void DeactivateStore()
	{
		_bannerObj.SetActive(false);
		_webStoreObj.SetActive(false);
	}







}
