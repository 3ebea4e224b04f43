/*
 * Animates the title menu in and out, and shows web buttons (store and about) depending on
 * internet reachability on iOS and Android. Awake records target layouts, applying a 1.2× scale
 * for one aspect range, subscribes to the HTML events, then calls Setup to hide and park
 * everything. TransIn or StraightIn start reachability polling and the staged entry. TransOut runs
 * the exit, stops polling, resets through Setup and moves the game to TutorialStart.
 * NetStatusHasChanged updates _netAccess, and PollNetAccess, once the menu is active, compares it
 * each second with _webButtonsArePresent.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;


public class SplashScreen : MonoBehaviour {

	#region INSPECTOR CONFIGURED VARIABLES

	public GameObject _titleArt;
	public GameObject _startButton;
	public GameObject _background;
	public GameObject _hiLight;
	public GameObject _storeButton;
	public GameObject _aboutButton;
	public GameObject _bgParticleSystem;
	public Text _byTag;
	
	public AnimationCurve _inCurve;
	public AnimationCurve _outCurve;
	public AudioClip _splashScreenMusicClip;
	
	[Header ("Testing")]
	public bool _testInEditor = false;
	
	#endregion
	
	
	// Internals
	private Vector3 _hiLightScale;
	/// <summary>
	/// The start positions and scales are captured in Awake, because Setup shrinks these objects
	/// and the entry coroutines restore them from here.
	/// </summary>
	private Vector2 _hiLightStartPos;
	
	private Vector3 _titleScale;
	private Vector2 _titleStartPos;
	
	/// <summary>
	/// On-screen targets captured in Awake; Setup parks the buttons at y = -200, and tweens bring
	/// them back to these spots.
	/// </summary>
	private Vector2 _startButtonLocation;
	
	private Vector2 _storeButtonLocation;
	private Vector2 _aboutButtonLocation;
	
	/// <summary>
	/// Copied in Awake because Setup empties the label; the entry coroutines type it back in.
	/// </summary>
	private string _byTagString;
	
	/// <summary>
	/// Written by NetStatusHasChanged and read by PollNetAccess; it stays false until a NetVerified
	/// status arrives.
	/// </summary>
	private bool _netAccess;
	private bool _webButtonsArePresent = false;
	
	/// <summary>
	/// Becomes true only at the end of the entry sequence, so web buttons cannot appear
	/// mid-animation.
	/// </summary>
	private bool _menuIsActive = false;
	
	private bool _isIOS;
	private bool _isAndroid;
	
	void Awake () {
		
		// _testInEditor forces the iOS path, so the store and about buttons can be exercised
		// off-device.
		if(Application.platform == RuntimePlatform.IPhonePlayer || _testInEditor) {
			
			_isIOS = true;
			InternetReachabilityVerifier.Instance.enabled = true;
			InternetReachabilityVerifier.Instance.statusChangedDelegate += NetStatusHasChanged;
			
		} else if (Application.platform == RuntimePlatform.Android) {
			
			_isAndroid = true;
			InternetReachabilityVerifier.Instance.enabled = true;
			InternetReachabilityVerifier.Instance.statusChangedDelegate += NetStatusHasChanged;
			
		} else {
			
			_isIOS = false;
			_isAndroid = false;
			// Both flags are false here, so polling never starts and the web buttons stay hidden.
			InternetReachabilityVerifier.Instance.Stop();
		}
		
		
		// Aspect is width divided by height. A 9:16 portrait screen gives 0.5625, inside the
		// range, so its elements are enlarged 1.2×; 3:4 gives 0.75 and is left as is. Buttons are
		// scaled directly because Setup never resets their scale, while title and highlight scales
		// are stored because Setup shrinks them.
		if(Camera.main.aspect > 0.55f && Camera.main.aspect < 0.67f) {
			
			_titleScale = _titleArt.transform.localScale * 1.2f;
			_titleStartPos = _titleArt.GetComponent<RectTransform>().anchoredPosition;
			
			_hiLightScale = _hiLight.transform.localScale * 1.2f;
			_hiLightStartPos = _hiLight.GetComponent<RectTransform>().anchoredPosition;
			
			_startButton.transform.localScale *= 1.2f;
			_storeButton.transform.localScale *= 1.2f;
			_aboutButton.transform.localScale *= 1.2f;
			
		} else {
			
			_titleScale = _titleArt.transform.localScale;
			_titleStartPos = _titleArt.GetComponent<RectTransform>().anchoredPosition;
			
			_hiLightScale = _hiLight.transform.localScale;
			_hiLightStartPos = _hiLight.GetComponent<RectTransform>().anchoredPosition;
		}
		
		_startButtonLocation = _startButton.GetComponent<RectTransform>().anchoredPosition;
		
		_storeButtonLocation = _storeButton.GetComponent<RectTransform>().anchoredPosition;
		_aboutButtonLocation =_aboutButton.GetComponent<RectTransform>().anchoredPosition;
		
		_byTagString = _byTag.text;
		
		
		EventManager.instance._ActivateHTMLEvent += DisableButtons;
		EventManager.instance._DeactivateHTMLEvent += EnableButtons;
		
		
		// Runs last because it overwrites the positions captured above.
		Setup();
		
	}
	
	private void Setup() {

        transform.position = new Vector3(0,0,0);
		
		_background.SetActive(false);
		_background.GetComponent<Image>().color = new Color(0f,0f,0f,1f);

		 _bgParticleSystem.SetActive(false);
		 _bgParticleSystem.GetComponent<ParticleSystem>().Stop();
		
		_hiLight.SetActive(false);
		// A near-zero scale and zero alpha keep these hidden until the entry coroutines restore
		// the stored scale and fade them in.
		_hiLight.transform.localScale = new Vector3(0.001f, 0.001f, 1f);
		_hiLight.GetComponent<RectTransform>().anchoredPosition = _hiLightStartPos;
		_hiLight.GetComponent<Image>().color = new Color(1f,1f,1f,0f);
		
		_titleArt.SetActive(false);
		_titleArt.transform.localScale = new Vector3(0.001f, 0.001f, 1f);
		_titleArt.GetComponent<RectTransform>().anchoredPosition = _titleStartPos;
		_titleArt.GetComponent<Image>().color = new Color(1f,1f,1f,0f);
		
		_startButton.SetActive(false);
		_startButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -200f);
		
		_storeButton.SetActive(false);
		// Keeps x and moves y to -200, the same off-screen height that HideWebButtons and Out use.
		_storeButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(_storeButton.GetComponent<RectTransform>().anchoredPosition.x, -200f);
		
		_aboutButton.SetActive(false);
		_aboutButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(_aboutButton.GetComponent<RectTransform>().anchoredPosition.x, -200f );
		
		_byTag.enabled = false;
		_byTag.text = string.Empty;

        _menuIsActive = false;
		
    }
	
	/// <summary>
	/// Started by name so TransOut can stop it by name. Once a second, while the menu is active, it
	/// shows the web buttons when access is present and they are hidden, and hides them when access
	/// is lost and they are shown.
	/// </summary>
	IEnumerator PollNetAccess() {
		
		while(true) {
			
			if(_menuIsActive) {
				if(!_netAccess && _webButtonsArePresent) {
					
					HideWebButtons();
					
				} else if(_netAccess && !_webButtonsArePresent) {
					
					DisplayWebButtons();
				}
			}
			yield return new WaitForSeconds(1.0f);
		}
	}
	
	private void NetStatusHasChanged(InternetReachabilityVerifier.Status newStatus) {
		// Only NetVerified counts as access; every other listed status clears it.
		switch( newStatus ) {
			
		case InternetReachabilityVerifier.Status.NetVerified:
			
			_netAccess = true;
			
			break;

		case InternetReachabilityVerifier.Status.Unknown:

			_netAccess = false;
			
			break;

		case InternetReachabilityVerifier.Status.Error:
		case InternetReachabilityVerifier.Status.PendingVerification:
		case InternetReachabilityVerifier.Status.Mismatch:
			
			_netAccess = false;
			
			break;
		}
	}
	
	private void DisplayWebButtons () {

        // iOS shows store and about, Android shows only about; on other platforms nothing appears
        // and the flag stays false.
        if (_isIOS == true) {
			
            _storeButton.SetActive(true);
            _storeButton.GetComponent<RectTransform>().DOAnchorPos( _storeButtonLocation, 0.4f, false).SetEase(Ease.OutBack);
			
			_aboutButton.SetActive(true);
            _aboutButton.GetComponent<RectTransform>().DOAnchorPos( _aboutButtonLocation, 0.4f, false).SetEase(Ease.OutBack);
			
			_webButtonsArePresent = true;
			
			
        } else if (_isAndroid == true) {
			
			_aboutButton.SetActive(true);
            _aboutButton.GetComponent<RectTransform>().DOAnchorPos( _aboutButtonLocation, 0.4f, false).SetEase(Ease.OutBack);
			
			_webButtonsArePresent = true;
			
		}
		
    }
	
	private void HideWebButtons () {
		
		// The buttons only slide off-screen and stay active, so a later DisplayWebButtons can
		// slide them back.
		_webButtonsArePresent = false;
		
		if(_isIOS == true) {
			
			_storeButton.GetComponent<RectTransform>().DOAnchorPos( new Vector2(_storeButton.GetComponent<RectTransform>().anchoredPosition.x, -200f), 0.4f, false).SetEase(Ease.InBack);
			_aboutButton.GetComponent<RectTransform>().DOAnchorPos( new Vector2(_aboutButton.GetComponent<RectTransform>().anchoredPosition.x, -200f), 0.4f, false).SetEase(Ease.InBack);
			
		} else if (_isAndroid == true) {
			
			_aboutButton.GetComponent<RectTransform>().DOAnchorPos( new Vector2(_aboutButton.GetComponent<RectTransform>().anchoredPosition.x, -200f), 0.4f, false).SetEase(Ease.InBack);
			
		}

	}


	#region TRANSITIONS

	public void TransIn () {
		
		// The verifier is re-enabled here because Out stops it when leaving.
		if(_isIOS == true || _isAndroid == true) {
			InternetReachabilityVerifier.Instance.enabled = true;
			StartCoroutine("PollNetAccess");
		}
		
		AudioManager.instance.PlayMusic(_splashScreenMusicClip, 0.5f);
		
		StartCoroutine(InTo());
		
    }
	
	IEnumerator  InTo () {
		
		
		// Background fadein
		_background.SetActive(true);
		// Setup left the background opaque black, so this fades it to white.
		_background.GetComponent<Image>().DOColor(new Color(1f, 1f, 1f, 1f), 0.3f);

		// Timing: background 0.3 s, then the highlight, then 0.2 s later the title, start button
		// and particles, then 0.3 s later the by-line; about 0.8 s in all.
		yield return new WaitForSeconds(0.3f);
		
		// Highlight appears
		_hiLight.transform.localScale = _hiLightScale;
		_hiLight.SetActive(true);
		_hiLight.GetComponent<Image>().DOFade(1f, 0.3f);

		yield return new WaitForSeconds(0.2f);
		
		// Titleart Bounce In
        _titleArt.transform.localScale = _titleScale;
		_titleArt.SetActive(true);
		
        _titleArt.GetComponent<Image>().DOFade(1f, 0.3f);
        
		// Button 1 Moves in
        _startButton.SetActive(true);
        _startButton.GetComponent<RectTransform>().DOAnchorPos( _startButtonLocation, 0.4f, false).SetEase(_inCurve);
		
		//start particle system
        _bgParticleSystem.SetActive(true);
		_bgParticleSystem.GetComponent<ParticleSystem>().Play();

		// Start Looping Animation
		StartCoroutine(StartLoopingAnim());

		// Wait
		yield return new WaitForSeconds(0.3f);
		
		//Enable By Text
		_byTag.enabled = true;
		// Retypes the saved by-line over 0.3 s into the label that Setup emptied.
		_byTag.DOText(_byTagString, 0.3f, true, ScrambleMode.None, null);
		
		// Set last, so PollNetAccess only starts showing web buttons after the entry is complete.
		_menuIsActive = true;

    }
	
	public void  TransOut () {

		StartCoroutine( Out());
		
		// The string matches the name used in StartCoroutine, which is what lets this call stop
		// it.
		StopCoroutine("PollNetAccess");
		
		InternetReachabilityVerifier.Instance.enabled = false;
		
		AudioManager.instance.ButtonClick();

    }
	
	IEnumerator Out () {

		// Start Looping Animation
		StartCoroutine(StartLoopingAnim());

        // Background fadeout
		_background.GetComponent<Image>().DOColor(new Color(1f, 1f, 1f, 0f), 0.3f);
		
		// After 0.2 s of background fade, the title, highlight and buttons leave together.
		yield return new WaitForSeconds(0.2f);
		
		// Titleart Bounce OUt
		_titleArt.GetComponent<Image>().DOFade(0f,0.3f);
		
		// Highlight Disappears
		_hiLight.GetComponent<Image>().DOFade(0f,0.3f);
		
		// Buttons Move out
		_startButton.GetComponent<RectTransform>().DOAnchorPos( new Vector2(_startButton.GetComponent<RectTransform>().anchoredPosition.x, -200f), 0.3f, false).SetEase(_outCurve);;
		
		// HideWebButtons is only called when the web buttons are currently shown.
		if(_webButtonsArePresent) {
			HideWebButtons();
		}
		
		//Disable By Text
		_byTag.enabled = false;
        _bgParticleSystem.SetActive(false);
		
		// Waits 0.4 s, the longest exit tween, so Setup's reset is not overwritten by a tween
		// still running.
		yield return new WaitForSeconds(0.4f);
		Setup();
		
		if(_isIOS || _isAndroid) {
			InternetReachabilityVerifier.Instance.Stop();
		}

		// Changed only after the menu is fully reset.
		GameManager.instance.State = GameState.TutorialStart;

    }
	
	public void StraightIn () {
		
		if(_isIOS == true || _isAndroid == true) {
			InternetReachabilityVerifier.Instance.enabled = true;
			StartCoroutine("PollNetAccess");
		}
		
		AudioManager.instance.PlayMusic(_splashScreenMusicClip, 0.5f);
		
		StartCoroutine(In());
		
    }
	
	/// <summary>
	/// Runs the same staged steps and timings as InTo; StraightIn starts it.
	/// </summary>
	IEnumerator In () {

		// Background
		_background.SetActive(true);
		_background.GetComponent<Image>().DOColor(new Color(1f, 1f, 1f, 1f), 0.3f);

		yield return new WaitForSeconds(0.3f);
		
		// Light Appears
		_hiLight.transform.localScale = _hiLightScale;
		_hiLight.SetActive(true);
		_hiLight.GetComponent<Image>().DOFade(1f, 0.3f);

		yield return new WaitForSeconds(0.2f);
		
		// Titleart
        _titleArt.transform.localScale = _titleScale;
		_titleArt.SetActive(true);
		
        _titleArt.GetComponent<Image>().DOFade(1f, 0.3f);
        
		// Button 1
        _startButton.SetActive(true);
        _startButton.GetComponent<RectTransform>().DOAnchorPos( _startButtonLocation, 0.4f, false).SetEase(_inCurve);

		// Background Particle system
        _bgParticleSystem.SetActive(true);
		_bgParticleSystem.GetComponent<ParticleSystem>().Play();

		// Looping Animation
		StartCoroutine(StartLoopingAnim());

		// Pause
		yield return new WaitForSeconds(0.3f);
		
		//Enable By Text
		_byTag.enabled = true;
		_byTag.DOText(_byTagString, 0.3f, true, ScrambleMode.None, null);
		
		_menuIsActive = true;
		
    }
	
	
	IEnumerator StartLoopingAnim () {
		
		while(true) {
			yield return new WaitForEndOfFrame();
		}
	}


	#endregion
	
	#region  BUTTON CONTROLLER

	/// <summary>
	/// Called while HTML content is active, so menu clicks cannot go through it; EnableButtons
	/// undoes this when that content closes.
	/// </summary>
	private void DisableButtons () {
		
		_startButton.GetComponent<Button>().interactable = false;
		_storeButton.GetComponent<Button>().interactable = false;
		_aboutButton.GetComponent<Button>().interactable = false;
		
	}

	private void EnableButtons () {

		_startButton.GetComponent<Button>().interactable = true;
		_storeButton.GetComponent<Button>().interactable = true;
		_aboutButton.GetComponent<Button>().interactable = true;
	}

	#endregion


}
