/*
 * Runs two web views, a banner strip and a store page, and moves them through the PageState
 * machine. Start builds both views, subscribes to game events that enable or disable their
 * objects, and loads them once. ShowPage shows the views, and ClosePage hides them when the banner
 * sends a "close" message. A link tapped in the page arrives as a message: the page is hidden, the
 * target is stored and the parental gate starts. Accepting the gate opens the app store for the
 * parsed product ID or opens the rebuilt web link, and declining returns to the page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.iOS;

public class HtmlPageManager : MonoBehaviour
{
    [Header("Page Objects")]
    public GameObject _htmlPageObject;
    public GameObject _bannerPageObject;

    [Header("Needed External Scripts")]
    public ParentalGate _parentalGate;
    public AppstoreHandler _appStoreHandler;

    [Header("WebPage URLs (If local just the path within Streaming Assets folder)")]
    public bool _isBannerURLLocal;
    public bool _isPageURLLocal;
    public string _bannerURL = "/HTML/Banner/Index.html";
    public string _pageURL = "https://store.example/store/Store.html";

    private UniWebView _bannerWebView;
    private UniWebView _pageWebView;

    /// <summary>
    /// Parsed by ProcessLinkForID and read by ShowApp when the gate is accepted.
    /// </summary>
    private string _productID;
    /// <summary>
    /// Set by ActivateLink through RebuildLink and cleared at the start of every incoming page
    /// message.
    /// </summary>
    private string _webLink;

    /// <summary>
    /// Computed in BannerSetup and reused by PageSetup as the page's first inset.
    /// </summary>
    private int _bannerWebViewHeight;
    private bool _firstTimeOpen = true;

    public event PageActivated PageActivatedEvent;

    /// <summary>
    /// The declaration order matters: ClosePage compares with &gt;= Activated, so Activated,
    /// ParentalGate and AppStore all count as open.
    /// </summary>
    enum PageState { Unloaded, Loaded, Activated, ParentalGate, AppStore }
    private PageState _currentPageState;
    private PageState CurrentPageState
    {
        get
        {
            return _currentPageState;
        }
        set
        {
            _currentPageState = value;

            Debug.Log("Current Page State = " + _currentPageState);
        }
    }

    private void Awake()
    {
        CurrentPageState = PageState.Unloaded;
    }

    private void Start ()
    {
        // The user agent is set before either view is created, and ShowPage sets it again if the
        // page reports a different one.
        UniWebView.SetUserAgent("Unity_iOS");

        BannerSetup();
        // PageSetup must run after BannerSetup because it reads _bannerWebViewHeight.
        PageSetup();

        // These handlers only toggle the view objects; they do not change CurrentPageState.
        EventManager.instance._SplashScreenStartedEvent += ActivateStore;

        EventManager.instance._TutorialStartedEvent += DeactivateStore;

        LoadPage();
    }

    #region Basic Functionality

    private void BannerSetup()
    {
        _bannerWebView = _bannerPageObject.AddComponent<UniWebView>();

        if (Device.generation == DeviceGeneration.iPhone6Plus)
        {
            // Screen.height / 3 is integer division done before the multiply, e.g. a height of
            // 2208 gives 736 * 0.075 = 55.2, floored to 55, and the third inset is 736 - 55 = 681.
            _bannerWebViewHeight = Mathf.FloorToInt(Screen.height / 3 * .075f);
            _bannerWebView.insets = new UniWebViewEdgeInsets(0, 0, (Screen.height / 3) - _bannerWebViewHeight, 0);
        }
        else
        {
            // Same formula with half the screen, e.g. 1334 gives 667 * 0.075 = 50.025, floored to
            // 50, and a third inset of 617.
            _bannerWebViewHeight = Mathf.FloorToInt(Screen.height / 2 * .075f);
            _bannerWebView.insets = new UniWebViewEdgeInsets(0, 0, (Screen.height / 2) - _bannerWebViewHeight, 0);
        }

        if (_isBannerURLLocal)
            _bannerWebView.url = (Application.streamingAssetsPath + _bannerURL).Replace(" ", "%20");
        else
            _bannerWebView.url = _bannerURL;

        Debug.Log(_bannerWebView.url);

        // Banner messages are only checked for a "close" path; every other message is ignored.
        _bannerWebView.OnReceivedMessage += OnReceivedClose;

        _bannerWebView.SetShowSpinnerWhenLoading(false);
    }

    private void PageSetup()
    {
        _pageWebView = _htmlPageObject.AddComponent<UniWebView>();
        _pageWebView.insets = new UniWebViewEdgeInsets(_bannerWebViewHeight, 0, 0, 0);

        if (_isPageURLLocal)
            _pageWebView.url = (Application.streamingAssetsPath + _pageURL).Replace(" ", "%20");
        else
            _pageWebView.url = _pageURL;

        Debug.Log(_pageWebView.currentUrl);

        // Registering "weblink" routes links with that scheme to OnReceivedLink, which sorts
        // messages by scheme.
        _pageWebView.AddUrlScheme("weblink");

        _pageWebView.OnReceivedMessage += OnReceivedLink;        
    }

    private void SetupDelegates()
    {
        // Removing before adding keeps exactly one subscription however many times ShowPage runs.
        _appStoreHandler.ViewClosedEvent -= ReturnFromAppStore;
        _appStoreHandler.ViewClosedEvent += ReturnFromAppStore;
    }

    #endregion

    #region Flow Control

    private void LoadPage()
    {
        // Only the first call loads both views; every later call does nothing because the state
        // has left Unloaded.
        if (CurrentPageState == PageState.Unloaded)
        {
            _bannerWebView.Load();
            _pageWebView.Load();

            CurrentPageState = PageState.Loaded;

            Debug.Log("Page Loaded");
        }
    }

    private void RefreshPage()
    {
        if (CurrentPageState == PageState.Loaded)
        {
            // The expected URL is built exactly as in PageSetup, so the comparison shows whether
            // the user navigated away from the start page.
            if (_isPageURLLocal)
            {
                if (_pageWebView.currentUrl != (Application.streamingAssetsPath + _pageURL).Replace(" ", "%20"))
                {
                    // A page that moved elsewhere is reloaded; the start page is only scrolled
                    // back to the top.
                    _pageWebView.Reload();
                }
                else
                {
                    _pageWebView.EvaluatingJavaScript("window.scrollTo(0, 0);");
                }
            }
            else
            {
                if (_pageWebView.currentUrl != _pageURL)
                {
                    _pageWebView.Reload();
                }
                else
                {
                    _pageWebView.EvaluatingJavaScript("window.scrollTo(0, 0);");
                }
            }
        }
    }

    public void ShowPage()
    {
        // Only an already Activated page is skipped, so returning from ParentalGate or AppStore
        // runs the whole show sequence again.
        if (CurrentPageState != PageState.Activated)
        {
            SetupDelegates();

            AudioManager.instance.ButtonClick();

            EventManager.instance.ActivateHTML();

            // From Unloaded this loads; from Loaded it refreshes; from ParentalGate or AppStore
            // LoadPage does nothing because it only acts on Unloaded.
            if (CurrentPageState == PageState.Loaded)
                RefreshPage();
            else
                LoadPage();

            // The extra Show and Hide of the banner happen on the first open only.
            if (_firstTimeOpen)
            {
                _bannerWebView.Show();
                _bannerWebView.Hide();

                _firstTimeOpen = false;
            }

            _bannerWebView.Show();
            _pageWebView.Show();

            // Callers that need another state, such as ShowApp, must assign it after ShowPage
            // returns.
            CurrentPageState = PageState.Activated;

            if(_pageWebView.userAgent != "Unity_iOS")
            {
                UniWebView.SetUserAgent("Unity_iOS");
                Debug.Log("User Agent = " + _pageWebView.userAgent);
            }
        }
    }

    /// <summary>
    /// Hiding only happens from Activated, then moves to the given state: Loaded by default, or
    /// ParentalGate when a link starts the gate.
    /// </summary>
    private void HidePage(PageState _state = PageState.Loaded)
    {
        if (CurrentPageState == PageState.Activated)
        {
            _bannerWebView.Hide();
            _pageWebView.Hide();

            CurrentPageState = _state;
        }
    }

    #endregion

    #region Page Functionality (Local and External DeepLinks)

    private void OnReceivedClose(UniWebView webView, UniWebViewMessage message)
    {
        if (string.Equals(message.path, "close"))
        {
            // Dropping the gate and app store handlers means a gate answer or store close that
            // arrives after closing does not reopen the page.
            _parentalGate.AcceptedCallbackEvent -= ShowApp;
            _parentalGate.DeclinedCallbackEvent -= DeclinedAged;
            _appStoreHandler.ViewClosedEvent -= ReturnFromAppStore;

            ClosePage();
        }
    }

    private void OnReceivedLink(UniWebView webView, UniWebViewMessage message)
    {
        Debug.Log(message.rawMessage);

        // Cleared first so a web link from an earlier message cannot be opened after a later app
        // link.
        _webLink = string.Empty;

        // Only the "uniwebview" and "weblink" schemes are handled; any other message is logged and
        // ignored.
        if (message.scheme == "uniwebview")
            StartCoroutine(ActivateApp(message));
        else if (message.scheme == "weblink")
            StartCoroutine(ActivateLink(message));
    }

    /// <summary>
    /// Unsubscribes ShowLink so that accepting the gate leads only to the store path, then reads
    /// the "iTunes" argument, hides the page and starts the gate; the short waits spread these
    /// steps over later frames.
    /// </summary>
    private IEnumerator ActivateApp(UniWebViewMessage message)
    {
        //Deactivate Link Activation
        _parentalGate.AcceptedCallbackEvent -= ShowLink;

        yield return new WaitForSeconds(.01f);

        Debug.Log("app");
        Debug.Log(message.args["iTunes"]);

        ProcessLinkForID(message.args["iTunes"]);

        yield return new WaitForSeconds(.01f);

        HidePage(PageState.ParentalGate);
        // Each handler is removed before being added so that repeated links leave a single
        // subscription.
        _parentalGate.AcceptedCallbackEvent -= ShowApp;
        _parentalGate.DeclinedCallbackEvent -= DeclinedAged;
        _parentalGate.AcceptedCallbackEvent += ShowApp;
        _parentalGate.DeclinedCallbackEvent += DeclinedAged;

        yield return new WaitForSeconds(.01f);

        _parentalGate.Activate();
    }

    /// <summary>
    /// Mirrors ActivateApp, with ShowApp unsubscribed and ShowLink wired to the gate, using the
    /// "address" argument rebuilt into a URL.
    /// </summary>
    private IEnumerator ActivateLink(UniWebViewMessage message)
    {
        //Deactivate App Activation
        _parentalGate.AcceptedCallbackEvent -= ShowApp;

        yield return new WaitForSeconds(.01f);

        Debug.Log("link");
        Debug.Log(message.args["address"]);

        _webLink = RebuildLink(message.args["address"]);

        yield return new WaitForSeconds(.01f);

        HidePage(PageState.ParentalGate);
        _parentalGate.AcceptedCallbackEvent -= ShowLink;
        _parentalGate.DeclinedCallbackEvent -= DeclinedAged;
        _parentalGate.AcceptedCallbackEvent += ShowLink;
        _parentalGate.DeclinedCallbackEvent += DeclinedAged;

        yield return new WaitForSeconds(.01f);

        _parentalGate.Activate();
    }

    private void ProcessLinkForID(string _link)
    {
        char[] _separator = { '/' };

        string[] _splitString = _link.Split(_separator);

        // Keeps the last '/'-separated segment minus its first two characters, e.g. "apps/id42"
        // gives "42"; Remove throws if that segment is shorter than two characters.
        _productID = _splitString[_splitString.Length - 1].Remove(0, 2);
    }

    private string RebuildLink(string _incomingLink)
    {
        string firstFiveChar = _incomingLink.Substring(0, 5);

        // The "https" test must come first, because "https" also contains "http" and would
        // otherwise get the separator after four characters.
        if (firstFiveChar.Contains("https"))
        {
            //append https://
            _incomingLink = _incomingLink.Insert(5, "://");
        }
        else if (firstFiveChar.Contains("http"))
        {
            //append http://
            _incomingLink = _incomingLink.Insert(4, "://");
        }
        else
        {
            //No HTTP/HTTPS
            _incomingLink = "Not_A_Link";
        }

        Debug.Log("Rebuilt Link = " + _incomingLink);

        return _incomingLink;
    }

    #endregion

    #region Parental Gate Responses

    private void ShowApp()
    {
        Debug.Log("Here is your lovely App");

        // On Android, or on iPhone only while the gate is pending, the page is shown again, the
        // state becomes AppStore, the store opens for _productID and music is toggled.
        if (Application.platform == RuntimePlatform.Android || (Application.platform == RuntimePlatform.IPhonePlayer && CurrentPageState == PageState.ParentalGate))
        {
            ShowPage();

            // Assigned after ShowPage because ShowPage sets Activated; ReturnFromAppStore depends
            // on seeing AppStore.
            CurrentPageState = PageState.AppStore;

            Singleton<AppstoreHandler>.Instance.openAppInStore(_productID);

            AudioManager.instance.PauseMusicToggle(.5f);
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsPlayer || (Application.platform == RuntimePlatform.OSXPlayer && CurrentPageState == PageState.ParentalGate))
        {
            ShowPage();

            CurrentPageState = PageState.Activated;
        }
    }

    private void ShowLink()
    {
        // Only Android, or iPhone while the gate is pending, opens the link; on other platforms
        // accepting the gate does nothing here.
        if (Application.platform == RuntimePlatform.Android || (Application.platform == RuntimePlatform.IPhonePlayer && CurrentPageState == PageState.ParentalGate))
        {
            ShowPage();

            Application.OpenURL(_webLink);
        }
    }

    /// <summary>
    /// A declined gate returns to the page only if the gate was started from the page.
    /// </summary>
    private void DeclinedAged()
    {
        if (CurrentPageState == PageState.ParentalGate)
        {
            ShowPage();
        }
    }

    #endregion

    #region System Callbacks

    private void ReturnFromAppStore()
    {
        // Toggles the music a second time, matching the toggle in ShowApp, and only when the store
        // was opened by ShowApp.
        if (CurrentPageState == PageState.AppStore)
        {
            AudioManager.instance.PauseMusicToggle(.5f);

            CurrentPageState = PageState.Activated;
        }
    }

    #endregion

    #region External Calls

    private void ClosePage()
    {
        // Closes from Activated, ParentalGate or AppStore, always hiding back to Loaded so the
        // next ShowPage refreshes instead of reloading.
        if (CurrentPageState >= PageState.Activated)
        {
            AudioManager.instance.ButtonClick();

            HidePage();

            EventManager.instance.DeactivateHTML();
        }
    }

    private void ActivateStore()
    {
        _bannerPageObject.SetActive(true);
        _htmlPageObject.SetActive(true);
    }

    private void DeactivateStore()
    {
        _bannerPageObject.SetActive(false);
        _htmlPageObject.SetActive(false);
    }

    #endregion

    public delegate void PageActivated();
}
