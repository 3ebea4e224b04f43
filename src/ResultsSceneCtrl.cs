using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;


public class ResultsSceneCtrl : MonoBehaviour {

	//offset from button anchor the play button animates in from
	private const float _yOffset = -100f;
	//amount of time each item takes to transition in
	private const float _itemTransInTime = 0.4f;

	[Header("Standard Results")]
	public GameObject _standardResults;
	public Text _scoreHeader;
	public Text _scoreText;
	public Text _bestScoreHeader;
	public Text _bestScoreText;

	[Header("New Best Results")]
	public GameObject _newBestResults;
	public Text _newBestScoreHeader;
	public Text _newBestScoreText;
	public Text _previousBestHeader;
	public Text _previousBestText;

	[Header("Music")]
	public AudioClip _resultsNormalMusicClip;
	public AudioClip _resultsBestMusicClip;

	[Header("Other")]
	public Text _captionText;
	public GameObject _playBtn;
	public Canvas _resultsUI;
	public AnimationCurve _easeInCurve;
	public Text _timeText;

	private Vector2 _captionTextStartPos;
	private Vector2 _playBtnStartPos;
	private bool _newBest;
	private CaptionCollection _captions;
	private string _newCaption;

	private Sequence _newBestScoreColourSequence;
	private Sequence _captionTextColourSequence;


	private void Awake()
	{
		//get original positions used for transitioning in
		_captionTextStartPos = _captionText.GetComponent<RectTransform>().anchoredPosition;
		_playBtnStartPos = _playBtn.GetComponent<RectTransform>().anchoredPosition;

		//disable full results canvas until the results are started
		_resultsUI.enabled = false;

		//create a new caption collection
		_captions = new CaptionCollection();

		//check to see if user is using a device with an aspect ratio between 9:16 - 2:3
		//and increase the canvas sizing if so for better visibility
		if (Camera.main.aspect > 0.55f && Camera.main.aspect < 0.67f) {
			// Aspect is width over height. 9:16 is 0.5625 and 2:3 is about 0.667, so both fall
			// inside the exclusive 0.55 to 0.67 range and get the 1.2 scale.
			_standardResults.GetComponent<RectTransform>().localScale = new Vector3(1.2f, 1.2f, 1.2f);
			_scoreHeader.GetComponent<RectTransform>().localScale = new Vector3(1.2f, 1.2f, 1.2f);
			_scoreText.GetComponent<RectTransform>().localScale = new Vector3(1.2f, 1.2f, 1.2f);
			_bestScoreHeader.GetComponent<RectTransform>().localScale = new Vector3(1.2f, 1.2f, 1.2f);
			_bestScoreText.GetComponent<RectTransform>().localScale = new Vector3(1.2f, 1.2f, 1.2f);
			_newBestResults.GetComponent<RectTransform>().localScale = new Vector3(1.2f, 1.2f, 1.2f);
			_newBestScoreHeader.GetComponent<RectTransform>().localScale = new Vector3(1.2f, 1.2f, 1.2f);
			_newBestScoreText.GetComponent<RectTransform>().localScale = new Vector3(1.2f, 1.2f, 1.2f);
			_previousBestHeader.GetComponent<RectTransform>().localScale = new Vector3(1.2f, 1.2f, 1.2f);
			_previousBestText.GetComponent<RectTransform>().localScale = new Vector3(1.2f, 1.2f, 1.2f);
			_captionText.GetComponent<RectTransform>().localScale = new Vector3(1.2f, 1.2f, 1.2f);
			_playBtn.GetComponent<RectTransform>().localScale = new Vector3(1.2f, 1.2f, 1.2f);
		}

		// Setup must come after the start positions are read, because it moves the play button
		// away from its rest position.
		Setup();
	}


	//initialise/hide objects to their original positions and states
	//setup tweeners to run
	private void Setup()
	{
		_captionText.gameObject.SetActive(false);
		_standardResults.SetActive(false);
		_newBestResults.SetActive(false);
		// The play button starts _yOffset below its rest position (rest y 50 becomes -50), and the
		// transitions slide it back up.
		_playBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(_playBtnStartPos.x, _playBtnStartPos.y + _yOffset);

		// Headers are emptied so each DOText call types them in from nothing on every showing.
		_captionText.text = string.Empty;
		_scoreHeader.text = string.Empty;
		_bestScoreHeader.text = string.Empty;
		_newBestScoreHeader.text = string.Empty;
		_previousBestHeader.text = string.Empty;

		//set alpha color of the score text fields to zero to transition in later
		_captionText.color = new Color(1f, 1f, 1f, 1f);
		_scoreText.color = new Color(1f, 1f, 1f, 0f);
		_bestScoreText.color = new Color(1f, 1f, 1f, 0f);
		_newBestScoreText.color = new Color(1f, 1f, 1f, 0f);
		_previousBestText.color = new Color(1f, 1f, 1f, 0f);

		/*
		 * Create sequence of colours for the caption text to cycle through
		 * 
		 * This sequence creates a rainbow effect
		 */
		_captionTextColourSequence = DOTween.Sequence();
		// Built paused so the colours only cycle once a transition calls Play. One pass takes 6 ×
		// 0.8 = 4.8 seconds.
		_captionTextColourSequence.Pause();
		_captionTextColourSequence.Append (_captionText.DOColor(new Color32 (250, 123, 93, 255), 0.8f).SetEase(Ease.InSine));
		_captionTextColourSequence.Append (_captionText.DOColor(new Color32 (246, 215, 67, 255), 0.8f).SetEase(Ease.InSine));
		_captionTextColourSequence.Append (_captionText.DOColor(new Color32 (185, 239, 107, 255), 0.8f).SetEase(Ease.InSine));
		_captionTextColourSequence.Append (_captionText.DOColor(new Color32 (88, 198, 255, 255), 0.8f).SetEase(Ease.InSine));
		_captionTextColourSequence.Append (_captionText.DOColor(new Color32 (230, 130, 241, 255), 0.8f).SetEase(Ease.InSine));
		_captionTextColourSequence.Append (_captionText.DOColor(new Color32 (255, 255, 255, 255), 0.8f).SetEase(Ease.InSine));
		// -1 loops forever. The last step ends on white, the colour set just before Play, so each
		// restart carries on from where the previous pass ended.
		_captionTextColourSequence.SetLoops(-1, LoopType.Restart);

		//create a loop for the new best sci-fi colors to cycle through when new best is achieved
		_newBestScoreColourSequence = DOTween.Sequence();
		_newBestScoreColourSequence.Pause();
		// One pass takes 8 × 0.1 = 0.8 seconds.
		_newBestScoreColourSequence.Append (_newBestScoreText.DOColor(new Color32 (255, 156, 0, 255), 0.1f).SetEase(Ease.InSine));
		_newBestScoreColourSequence.Append (_newBestScoreText.DOColor(new Color32 (255, 240, 0, 255), 0.1f).SetEase(Ease.InSine));
		_newBestScoreColourSequence.Append (_newBestScoreText.DOColor(new Color32 (150, 255, 0, 255), 0.1f).SetEase(Ease.InSine));
		_newBestScoreColourSequence.Append (_newBestScoreText.DOColor(new Color32 (0, 255, 252, 255), 0.1f).SetEase(Ease.InSine));
		_newBestScoreColourSequence.Append (_newBestScoreText.DOColor(new Color32 (88, 123, 255, 255), 0.1f).SetEase(Ease.InSine));
		_newBestScoreColourSequence.Append (_newBestScoreText.DOColor(new Color32 (164, 34, 255, 255), 0.1f).SetEase(Ease.InSine));
		_newBestScoreColourSequence.Append (_newBestScoreText.DOColor(new Color32 (255, 68, 191, 255), 0.1f).SetEase(Ease.InSine));
		_newBestScoreColourSequence.Append (_newBestScoreText.DOColor(new Color32 (255, 0, 0, 255), 0.1f).SetEase(Ease.InSine));
		// The loop ends on red, the colour TransInBest sets before Play, so restarting shows no
		// jump.
		_newBestScoreColourSequence.SetLoops(-1, LoopType.Restart);
	}


	//enable the results UI, generate a caption
	//set new best score if applicable and play a 
	//unique music track for that moment
	public void StartResults()
	{
		_resultsUI.enabled = true;
		// GetCaption must run before UpdateScores. It compares against the best as it stood before
		// this round, so a new record gives a ratio above 1.
		GetCaption();
		UpdateScores();

		// _newBest is only set by UpdateScores, which must run before this check.
		if (_newBest) {
			StartCoroutine(TransInBest());
			AudioManager.instance.PlayMusicWithDelay(_resultsBestMusicClip, _itemTransInTime, 0.75f);
		} else {
			StartCoroutine(TransIn());
			AudioManager.instance.PlayMusicWithDelay(_resultsNormalMusicClip, _itemTransInTime, 0.75f);
		}
	}


	//transition in using DOTween
	//displaying results normally
	private IEnumerator TransIn()
	{
		//turn on and setup the caption ready to scramble onto the screen
		_standardResults.SetActive(true);
		_captionText.gameObject.SetActive(true);
		// The third argument enables rich text in the typed caption.
		_captionText.DOText(_newCaption, 0.3f, true, ScrambleMode.None);
		_captionText.color = new Color32 (255, 255, 255, 255);
		_captionTextColourSequence.Play();

		// The waits here add up to 0.7 s before the play button starts its 0.4 s move.
		yield return new WaitForSeconds (0.2f);

		//animate each header on, then its value
		_scoreHeader.DOText("SCORE", 0.3f, true, ScrambleMode.None);

		//offset each item to animate in a semi-staggered way
		yield return new WaitForSeconds (0.1f);

		// The punch shakes the text up to 10 units vertically for 0.5 s and ends back at its
		// starting position.
		_scoreText.DOFade(1, 0.3f);
		//punch effect
		DOTween.Punch (() => _scoreText.GetComponent<RectTransform>().anchoredPosition,
				x => _scoreText.GetComponent<RectTransform>().anchoredPosition = x,
				new Vector3 (0, 10, 0), 0.5f, 10, 0.5f);

		yield return new WaitForSeconds (0.2f);

		_bestScoreHeader.DOText("BEST", 0.3f, true, ScrambleMode.None);

		yield return new WaitForSeconds (0.1f);

		_bestScoreText.DOFade(1, 0.3f);
		DOTween.Punch (() => _bestScoreText.GetComponent<RectTransform>().anchoredPosition,
				x => _bestScoreText.GetComponent<RectTransform>().anchoredPosition = x,
				new Vector3 (0, 10, 0), 0.5f, 10, 0.5f);

		yield return new WaitForSeconds (0.1f);

		//move the play button into place
		_playBtn.GetComponent<RectTransform>().DOAnchorPos(_playBtnStartPos, _itemTransInTime, false).SetEase(_easeInCurve);
	}


	//transition in using DOTween
	//displaying results with a new best score
	private IEnumerator TransInBest()
	{
		_newBestResults.SetActive(true);
		_captionText.gameObject.SetActive(true);
		_captionText.DOText(_newCaption, 0.5f, true, ScrambleMode.None);
		_captionText.color = new Color32 (255, 255, 255, 255);
		_captionTextColourSequence.Play();

		// The waits here add up to 0.8 s before the play button moves.
		yield return new WaitForSeconds (0.2f);

		_newBestScoreHeader.DOText("NEW BEST", 0.3f, true, ScrambleMode.None);

		yield return new WaitForSeconds (0.1f);

		_newBestScoreText.DOFade(1, 0.3f);
		DOTween.Punch (() => _newBestScoreText.GetComponent<RectTransform>().anchoredPosition,
				x => _newBestScoreText.GetComponent<RectTransform>().anchoredPosition = x,
				new Vector3 (0, 10, 0), 0.5f, 10, 0.5f);
		// This matches the sequence's final colour, so the looping cycle starts without a jump.
		_newBestScoreText.color = new Color32 (255, 0, 0, 255);
		_newBestScoreColourSequence.Play();

		yield return new WaitForSeconds (0.3f);

		_previousBestHeader.DOText("PREVIOUS BEST", 0.3f, true, ScrambleMode.None);

		yield return new WaitForSeconds (0.1f);

		_previousBestText.DOFade(1, 0.3f);
		DOTween.Punch (() => _previousBestText.GetComponent<RectTransform>().anchoredPosition,
				x => _previousBestText.GetComponent<RectTransform>().anchoredPosition = x,
				new Vector3 (0, 10, 0), 0.5f, 10, 0.5f);

		yield return new WaitForSeconds (0.1f);

		_playBtn.GetComponent<RectTransform>().DOAnchorPos(_playBtnStartPos, _itemTransInTime, false).SetEase(_easeInCurve);
	}


	//compare the current score to the stored best and update the text fields
	private void UpdateScores()
	{
		if (PlayerPrefs.HasKey("BestScore")) {
			// The comparison is strictly greater, so equalling the best is not a new record.
			if (PlayerPrefs.GetInt("CurrentScore") > PlayerPrefs.GetInt("BestScore")) {
				PlayerPrefs.SetInt("PreviousBest", PlayerPrefs.GetInt("BestScore"));
				PlayerPrefs.SetInt("BestScore", PlayerPrefs.GetInt("CurrentScore"));
				_newBest = true;
			} else {
				_newBest = false;
			}
		} else {
			// With no stored best, the round always counts as a new best, even at 0, and the
			// previous best shows as 0.
			PlayerPrefs.SetInt("BestScore", PlayerPrefs.GetInt("CurrentScore"));
			PlayerPrefs.SetInt("PreviousBest", 0);
			_newBest = true;
		}

		// "F2" formats to two decimals, so 12.345 shows as "12.35".
		_timeText.text = PlayerPrefs.GetFloat("CurrentTime").ToString("F2");
		_scoreText.text = PlayerPrefs.GetInt("CurrentScore").ToString();
		_bestScoreText.text = PlayerPrefs.GetInt("BestScore").ToString();
		_newBestScoreText.text = PlayerPrefs.GetInt("BestScore").ToString();
		_previousBestText.text = PlayerPrefs.GetInt("PreviousBest").ToString();
	}


	//pick a caption based on the current score relative to the best score
	private void GetCaption()
	{
		float currentScore = PlayerPrefs.GetInt("CurrentScore");
		// A missing or zero best divides by 0.5 instead of 0. A score of 3 then gives ratio 6, and
		// a score of 0 gives 0.
		float bestScore = PlayerPrefs.GetInt("BestScore") > 0f ? PlayerPrefs.GetInt("BestScore") : 0.5f;
		float ratio = currentScore / bestScore;
		_newCaption = _captions.ReturnCaption(ratio);
	}


	public void RestartGame()
	{
		AudioManager.instance.ButtonClick();
		// The UI is hidden and the state changed before Setup re-hides items and rebuilds both
		// colour sequences, putting the screen back as Awake left it.
		_resultsUI.enabled = false;
		DOTween.Kill("CaptionText", false);
		_newBestScoreColourSequence.Kill();
		_captionTextColourSequence.Kill();
		GameManager.instance.State = GameState.Restart;
		Setup();
	}

	
    //used for testing, resets the stored best scores
    public void ResetBest()
    {
        PlayerPrefs.SetFloat("BestTime", 0f);
        // The key stays set, so the next round compares against 0 instead of taking the
        // first-round branch. A score of 0 then is not a new best.
        PlayerPrefs.SetInt("BestScore", 0);
        PlayerPrefs.SetInt("PreviousBest", 0);
        _bestScoreText.text = 0.ToString();
        _newBestScoreText.text = 0.ToString();
        _previousBestText.text = 0.ToString();
    }
}
