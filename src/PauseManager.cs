/*
 * Shows the pause button during play and slides a pause menu in and out. TogglePause freezes the
 * game by setting Time.timeScale to 0 and tweens the menu in. Toggling again tweens it out and
 * restores the time scale only when that tween completes. Restart and GoToMainMenu restore time,
 * set the GameManager state and rerun Start to hide the menu and the buttons.
 */
using UnityEngine;
using DG.Tweening;

public class PauseManager : MonoBehaviour
{
    public Canvas _pauseScreen;
    public RectTransform _pauseMenuTrans;
    public GameObject _pauseButton;
    public GameObject _playButton;
    public RectTransform _resumeText;
    public RectTransform _restartText;
    public RectTransform _mainMenuText;
    public AnimationCurve _inCurve;
    public AnimationCurve _outCurve;

    private bool _isPause;
    private bool _isTransOut;

    void Awake()
    {
        // The pause button appears only after the game-started event; a world explosion or a game
        // quit hides both buttons.
        EventManager.instance._GameStartedEvent += EnableButton;
        EventManager.instance._WorldExplodeEvent += DisableButton;
        EventManager.instance._GameQuitEvent += DisableButton;
        
    }

    private void Start()
    {
        _pauseScreen.enabled = false;

        // -290 is the hidden menu position, the same value TransMenuOut tweens to.
        _pauseMenuTrans.anchoredPosition = new Vector2(0, -290);
        _pauseButton.SetActive(false);
        _playButton.SetActive(false);

    }

    private void EnableButton()
    {
        _pauseButton.SetActive(true);
    }

    private void DisableButton()
    {
        _pauseButton.SetActive(false);
        _playButton.SetActive(false);
    }

    public void TogglePause()
    {
        AudioManager.instance.ButtonClick();

        // Both branches need _isTransOut to be false, so presses during the slide-out are ignored
        // and the menu cannot reopen mid-tween.
        if (!_isPause && !_isTransOut)
        {
            EventManager.instance.PauseGame();
            TransMenuIn();
            _pauseButton.SetActive(false);
            _playButton.SetActive(true);
        }
        else if (_isPause && !_isTransOut)
        {
            EventManager.instance.UnPauseGame();
            TransMenuOut();
            _pauseButton.SetActive(true);
            _playButton.SetActive(false);
        }
    }

    void TransMenuIn()
    {
        Time.timeScale = 0f;
        _isPause = true;
        _pauseScreen.enabled = true;
        // SetUpdate(true) runs the tween on unscaled time; without it the tween would not advance
        // while timeScale is 0.
        _pauseMenuTrans.DOAnchorPos(new Vector2(0, 0), 0.3f).SetEase(_inCurve).SetUpdate(true);
    }

    void TransMenuOut()
    {
        _pauseMenuTrans.DOAnchorPos(new Vector2(0, -290), 0.3f).SetEase(_outCurve).SetUpdate(true).OnComplete(ResumeGame);
        // _isPause stays true until ResumeGame runs, so the game stays frozen during the 0.3 s
        // slide.
        _isTransOut = true;
    }
    void ResumeGame()
    {
        _isTransOut = false;
        _pauseScreen.enabled = false;
        Time.timeScale = 1f;
        _isPause = false;
    }

    public void GoToMainMenu()
    {
        AudioManager.instance.ButtonClick();
        Time.timeScale = 1f;
        _isPause = false;
        EventManager.instance.UnPauseGame();
        GameManager.instance.State = GameState.QuitToMainMenu;
        // Running Start again hides the screen, snaps the menu below view and hides both buttons.
        // The event subscriptions in Awake are not repeated.
        Start();
    }

    public void Restart()
    {
        AudioManager.instance.ButtonClick();
        Time.timeScale = 1f;
        _isPause = false;
        EventManager.instance.UnPauseGame();
        // Unlike GoToMainMenu, this also raises GameQuit, which DisableButton and every meteor's
        // DeleteMeteor listen to.
        EventManager.instance.GameQuit();
        GameManager.instance.State = GameState.Restart;
        Start();
    }

    #region Button Animations
    public void ResumeDown()
    {
        // A press moves the label down 3 units and a release moves it back, so each Down needs a
        // matching Up or the label drifts.
        _resumeText.anchoredPosition = new Vector2(0, _resumeText.anchoredPosition.y - 3);
    }

    public void ResumeUp()
    {
        _resumeText.anchoredPosition = new Vector2(0, _resumeText.anchoredPosition.y + 3);
    }

    public void RestartDown()
    {
        _restartText.anchoredPosition = new Vector2(0, _restartText.anchoredPosition.y - 3);
    }

    public void RestartUp()
    {
        _restartText.anchoredPosition = new Vector2(0, _restartText.anchoredPosition.y + 3);
    }

    public void MainMenuDown()
    {
        _mainMenuText.anchoredPosition = new Vector2(0, _mainMenuText.anchoredPosition.y - 3);
    }

    public void MainMenuUp()
    {
        _mainMenuText.anchoredPosition = new Vector2(0, _mainMenuText.anchoredPosition.y + 3);
    }
    #endregion
}
