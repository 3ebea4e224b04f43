/*
 * Drives the game's flow as a persistent singleton. Assigning State runs SetGameState, which fires
 * EventManager events and may set State again, so Start chains Startup, BootVideo and SplashStart
 * in one call. Ending a game waits half a second, stores time and score in PlayerPrefs and opens
 * the results screen. Restart and QuitToMainMenu fire their events and hand a target state to the
 * scene transition.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public enum GameState
{
	Startup,
	BootVideo,
	SplashStart,
	SplashStraightIn,
	TutorialStart,
	GameStart,
	GameIdle,
	GameEnd,
	ResultsStart,
	Restart,
	QuitToMainMenu
}

public class GameManager : MonoBehaviour 
{
	public SplashScreen _splashScreen;
	public ResultsSceneCtrl _resultsScreen;
	public SceneTransition _sceneTransition;
	public Launcher _launcher;
	public PowerUpManager _powerUpManager;

	private GameState _gameState;
	public GameState State
	{
		get { return _gameState;}
		set 
		{
			_gameState = value;
			SetGameState(_gameState);
		}
	}
	private GameTimer _timer;
	private ScoreManager _scoreManager;

	private static GameManager _instance;
	public static GameManager instance
	{
		get
		{
			// The lazy lookup covers access before this object's Awake has run.
			if (_instance == null) {

				_instance = FindObjectOfType<GameManager>();
				DontDestroyOnLoad(_instance.gameObject);
			}

			return _instance;

		}
	}

	#region Singleton

	void Awake()
	{
		Application.targetFrameRate = 60;
		// vSync is turned off because Unity ignores targetFrameRate while it is on.
		QualitySettings.vSyncCount = 0;
		if (_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(this);
		}
		else if (this != _instance)
		{
			// A second copy, such as one in a reloaded scene, destroys itself so the first
			// instance keeps running.
			Destroy(this.gameObject);
		}

		_scoreManager = GetComponent<ScoreManager>();
	}
	#endregion

	void Start () 
	{
		State = GameState.Startup;
		_timer = gameObject.GetComponent<GameTimer>();
	}

    void SetGameState(GameState _newState)
    {
        _gameState = _newState;

	    switch (_gameState) {
		    case GameState.Startup:
			    {
				    Debug.Log("Startup");
				    // Setting State here recurses into SetGameState, so the switch runs again for
				    // the next state before this call returns.
				    State = GameState.BootVideo;

			    }
			    break;
		    case GameState.BootVideo:
			    {
					BootMovie();
				    State = GameState.SplashStart;
			    }
			    break;
		    case GameState.SplashStart:
			    {
					_splashScreen.TransIn();
					EventManager.instance.SplashScreenStarted();
			    }
			    break;
			case GameState.SplashStraightIn:
				{
					_splashScreen.StraightIn();
					EventManager.instance.SplashScreenStarted();
				}
				break;
		    case GameState.TutorialStart:
				EventManager.instance.TutorialStart();
			    break;
		    case GameState.GameStart:
			    {
				    Debug.Log("Game Start");
					EventManager.instance.GameStarted();
			    }
			    break;
		    case GameState.GameIdle:
			    {
				    Debug.Log("Game Idle");
			    }
			    break;
		    case GameState.GameEnd:
			    {
				    Debug.Log("Game End");
					EventManager.instance.GameEnded();
				    StartCoroutine("GameEnded");
			    }
			    break;
		    case GameState.ResultsStart:
			    {
				    Debug.Log("Results Start");
			    }
			    break;
		    case GameState.Restart:
			    {
				    StartCoroutine(Restart());
			    }
			    break;
			case GameState.QuitToMainMenu:
				{
					EventManager.instance.GameQuit();
					_sceneTransition.Transition(GameState.SplashStraightIn);
				}
				break;
		    default:
			    break;
	    }
    }

	void BootMovie()
	{
		
		// Aspect is width over height. 640×1136 gives 0.56 for the first file and 640×960 gives
		// 0.67 for the second, while exactly 0.63 or anything from 0.73 up gets the third.
		if (Camera.main.aspect > 0.55f && Camera.main.aspect < 0.63f) //For the iPod 5th gen
			Handheld.PlayFullScreenMovie("NC_iPOD5_PORTRAIT.mp4", Color.black, FullScreenMovieControlMode.Hidden);
		 else if (Camera.main.aspect > 0.63f && Camera.main.aspect < 0.73f) //For the standard iphone 
			Handheld.PlayFullScreenMovie("NC_iPOD_PORTRAIT.mp4", Color.black, FullScreenMovieControlMode.Hidden);
		else 
			Handheld.PlayFullScreenMovie("NC_BIG_PORTRAIT.mp4", Color.black, FullScreenMovieControlMode.Hidden);
	}

    IEnumerator GameEnded()
    {
        // Saving happens after a 0.5 s wait, so the timer value read is the one left after the
        // game-end event stopped it.
        yield return new WaitForSeconds(0.5f);
        SaveTime();
        SaveScore();
        _resultsScreen.StartResults();
    }

    IEnumerator Restart()
    {
        Debug.Log("Restart");
		EventManager.instance.GameRestart();
		_sceneTransition.Transition(GameState.TutorialStart);
        yield return null;

    }

    void SaveTime()
    {
        PlayerPrefs.SetFloat("CurrentTime", _timer.TimeNum);
        // get "best time" if it exists
        if (PlayerPrefs.HasKey("BestTime"))
        {
            // A longer time counts as better, so a best of 40 and a current 52.3 make 52.3 the new
            // best; with no BestTime key, the first run sets it.
            if (PlayerPrefs.GetFloat("CurrentTime") > PlayerPrefs.GetFloat("BestTime"))
            {
                PlayerPrefs.SetFloat("BestTime", _timer.TimeNum);
            }
        }
        else
        {
            PlayerPrefs.SetFloat("BestTime", _timer.TimeNum);
        }
    }

    void SaveScore()
    {
        PlayerPrefs.SetInt("CurrentScore", _scoreManager.CurrentScore);
    }

}
