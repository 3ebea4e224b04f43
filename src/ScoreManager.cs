/*
 * Keeps the running score for a round, fed by string-typed score events from EventManager that are
 * subscribed in Awake. Each event adds its configured points unless the round has ended. The first
 * time in a round that the score passes the saved best, it plays a sting and a colour-cycling
 * tween, once. Each time the score reaches the next threshold, it raises the level through
 * EventManager and moves the threshold up. Restart and quit both call Reset, which clears the
 * round, reloads the best score from PlayerPrefs and rebuilds the tween.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ScoreManager : MonoBehaviour {

	[Header("Set the scores for each element")]
	public int _largeMeteorDestroyScore = 4;
	public int _mediumMeteorDestroyScore = 2;
	public int _smallMeteorDestroyScore = 1;
	public int _alienSaveScore = 10;
	public int _robotDestroyScore = 10;

	[Header("LevelUpIncrements")]
	public int _levelUpIncrement = 100;

	[Header("Audio")]
	public AudioClip _newHighScoreSting;

	// GUI
	public Text _scoreText;

	// Internals
	private int _currentScore;
	/// <summary>
	/// Set by either the world-explode or game-ended event, and cleared only in Reset; while true,
	/// AddToScore ignores all points.
	/// </summary>
	private bool _gameEnded = false;	
	
	private int _currentHighScore = 0;
	/// <summary>
	/// Makes the sting and tween fire only once per round, even though later events keep the score
	/// above the best.
	/// </summary>
	private bool _beatenHighScore = false;

	/// <summary>
	/// Score threshold for the next level-up, not a level number; it starts at _levelUpIncrement
	/// and grows by it each time it is reached.
	/// </summary>
	private int _nextLevel;

	// Tweens
	private Sequence _newBestScoreColourSequence;

	public int CurrentScore { get { return _currentScore; } }
	
	// Initialisation
	void Awake () {

        EventManager.instance._GameStartedEvent += ShowScoreText;
        EventManager.instance._ScoreEvent += AddToScore;
		EventManager.instance._WorldExplodeEvent += StopReceivingScore;
		EventManager.instance._GameEndedEvent += GameEnded;
        EventManager.instance._GameRestartEvent += Reset;
        EventManager.instance._GameQuitEvent += Reset;
		
	}

	void Start() {

		_currentScore = 0;

        _scoreText.enabled = false;

		_gameEnded = false;

		// With the default increment of 100, the first level-up happens at a score of 100.
		_nextLevel = _levelUpIncrement;

		SetupScoreAnim();

		GetHighScore();
		
	}

	private void SetupScoreAnim() {
		
		// Built paused so it only runs when a new best is reached. Nine 0.1 s steps make one 0.9 s
		// loop, and three loops take about 2.7 s. The final step returns the text to white.
		_newBestScoreColourSequence = DOTween.Sequence();

		_newBestScoreColourSequence.Pause();
		_newBestScoreColourSequence.Append(_scoreText.DOColor(new Color32(255, 156, 0, 255), 0.1f).SetEase(Ease.InOutQuad));
		_newBestScoreColourSequence.Append(_scoreText.DOColor(new Color32(255, 240, 0, 255), 0.1f).SetEase(Ease.InOutQuad));
		_newBestScoreColourSequence.Append(_scoreText.DOColor(new Color32(150, 255, 0, 255), 0.1f).SetEase(Ease.InOutQuad));
		_newBestScoreColourSequence.Append(_scoreText.DOColor(new Color32(0, 255, 252, 255), 0.1f).SetEase(Ease.InOutQuad));
		_newBestScoreColourSequence.Append(_scoreText.DOColor(new Color32(88, 123, 255, 255), 0.1f).SetEase(Ease.InOutQuad));
		_newBestScoreColourSequence.Append(_scoreText.DOColor(new Color32(164, 34, 255, 255), 0.1f).SetEase(Ease.InOutQuad));
		_newBestScoreColourSequence.Append(_scoreText.DOColor(new Color32(255, 68, 191, 255), 0.1f).SetEase(Ease.InOutQuad));
		_newBestScoreColourSequence.Append(_scoreText.DOColor(new Color32(255, 0, 0, 255), 0.1f).SetEase(Ease.InOutQuad));
		_newBestScoreColourSequence.Append(_scoreText.DOColor(new Color32(255, 255, 255, 255), 0.1f).SetEase(Ease.InOutQuad));

		_newBestScoreColourSequence.SetLoops(3, LoopType.Restart);
	}

	private void GetHighScore() {
		// With no saved key, the previous value stays (0 on first start), so any positive score
		// beats it.
		if(PlayerPrefs.HasKey("BestScore")) {
			_currentHighScore = PlayerPrefs.GetInt("BestScore");
		}
	}
	
	// Private Functions
	private void AddToScore (string _type) {

		if(!_gameEnded) {
			
			// A type string that matches no case adds nothing, but the checks below still run and
			// the text is refreshed.
			switch (_type) {
				case "LargeMeteor" :
					_currentScore += _largeMeteorDestroyScore;
					break;
				case "MediumMeteor" :
					_currentScore += _mediumMeteorDestroyScore;
					break;
				case "SmallMeteor" :
					_currentScore += _smallMeteorDestroyScore;
					break;
				case "Alien" :
					_currentScore += _alienSaveScore;
					break;
				case "Robot" :
					_currentScore += _robotDestroyScore;
					break;
			}

			// Strictly greater, so tying the best score does not count.
			if(_currentScore > _currentHighScore && !_beatenHighScore) {
				AudioManager.instance.PlaySting(_newHighScoreSting, 1.0f);
				_newBestScoreColourSequence.Play();
				_beatenHighScore = true;
			}

			// At most one level-up per event. With increment 100, a jump from 95 to 205 fires once
			// and moves the threshold to 200; the next event then fires again.
			if(_currentScore >= _nextLevel) {
				EventManager.instance.LevelIncrease();
				_nextLevel += _levelUpIncrement;

				Debug.Log("LEVEL_UP | NEW LEVEL NUMBER: " + _nextLevel);
			}

			_scoreText.text = _currentScore.ToString();
		}
		
	}

	// Event Responses
	private void ShowScoreText() {

        _scoreText.enabled = true;

    }

	/// <summary>
	/// Stops scoring but leaves the score visible, unlike GameEnded, which also hides it.
	/// </summary>
	private void StopReceivingScore() {

		_gameEnded = true;

	}

	private void GameEnded() {

		_gameEnded = true;

		_scoreText.enabled = false;
		
	}

    private void Reset() {

        _currentScore = 0;
        _gameEnded = false;

        _scoreText.enabled = false;

        _scoreText.text = _currentScore.ToString();

		_nextLevel = _levelUpIncrement;

		GetHighScore();

		// The old sequence is killed and a fresh paused one is built, so the next round can play
		// the animation again from the start.
		_newBestScoreColourSequence.Kill();
		SetupScoreAnim();

		_beatenHighScore = false;
    }
}
