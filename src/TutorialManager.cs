/*
 * Plays the tutorial intro when the tutorial starts and takes it away when the game starts. Start
 * caches the text and Zack's position, then calls Setup to reset every visual to hidden. TransIn
 * runs the In coroutine, which fades a banner in and out, loops Zack back and forth, and then
 * shows the arrow and text. TransOut runs Out, which stops that loop by its id and moves
 * everything off screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour {

	public Canvas _tutorialCanvas;
	public CanvasGroup _fadeGroup;
	public RectTransform _zackSprite;
	public Text _tutorialText;
	public GameObject _arrowSprite;
	public AudioClip _mainGameMusicClip;


	private string _tutorialString;
	private Vector2 _zackPosition;
	private Color _arrowCol;

	void Start () {
	
		EventManager.instance._TutorialStartedEvent += TransIn;
		EventManager.instance._GameStartedEvent += TransOut;

		_tutorialString = _tutorialText.text;
		_zackPosition = _zackSprite.anchoredPosition;

		_tutorialText.gameObject.SetActive(false);

		_arrowCol = _arrowSprite.GetComponent<SpriteRenderer>().color;

		Setup();

	}

	void Setup()
	{
		_tutorialCanvas.enabled = false;

		_fadeGroup.alpha = 0;

		_arrowSprite.GetComponent<SpriteRenderer>().color = new Color(1,1,1, 0);

		_arrowSprite.SetActive(false);

		_zackSprite.localScale = new Vector3(-1, 1, 1);
		// Zack starts flipped at this position, and the loop in In moves him from here to the
		// tween target.
		_zackSprite.anchoredPosition = new Vector2(156, -5.4f);


		// Kills any leftover loop so a restart does not stack a second yo-yo tween.
		if (DOTween.IsTweening(_zackSprite)) {

			DOTween.Kill("ZackLoop");

		}


	}

	void TransIn()
	{
		// Fade in tutorial

		StartCoroutine( In() );

		// Music
		AudioManager.instance.PlayMusic( _mainGameMusicClip, 0.1f);



	}


	IEnumerator In()
	{
	
		Sequence _tutorialTrans = DOTween.Sequence();


		_tutorialCanvas.enabled = true;

		// The fade in takes 0.2 s, the hold 1 s and the fade out 0.5 s, for 1.7 s in all, which
		// matches the wait below.
		_tutorialTrans.Append( _fadeGroup.DOFade(0.85f, 0.2f) )
					  .AppendInterval( 1f )
					  .Append( _fadeGroup.DOFade(0.0f, 0.5f) )
					  .OnComplete( delegate() {
							_tutorialCanvas.enabled = false;

			});

		yield return new WaitForSeconds(1.7f);


		// Zack in
		if (DOTween.IsTweening(_zackSprite) == false) {
			// Each leg takes 4 s, and -1 loops makes it repeat until Out or Setup kills it by the
			// "ZackLoop" id.
			_zackSprite.DOAnchorPos( new Vector2(244.2f, -9.92f), 4, false).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetId("ZackLoop");
		}

		yield return new WaitForSeconds(0.5f);
		
		// Arrow In
		_arrowSprite.SetActive(true);
		_arrowSprite.GetComponent<SpriteRenderer>().DOFade(1, 0.2f);

		yield return new WaitForSeconds(0.0f);


		// Text In
		_tutorialText.gameObject.SetActive(true);


	}


	void TransOut()
	{
		// Fade out tutorial

		StartCoroutine( Out() );


	}


	IEnumerator Out()
	{

		// Zack Out
		DOTween.Kill("ZackLoop");
		// Moves Zack off screen over 2 s, easing in.
		_zackSprite.DOLocalMove( new Vector3(653, -9.89f), 2, false).SetEase(Ease.InCubic);;



		// Arrow Out
		_arrowSprite.GetComponent<SpriteRenderer>().DOFade(0, 0.2f);

		yield return new WaitForSeconds(0.3f);

		// Text Out
		_tutorialText.gameObject.SetActive(false);


	}


}
