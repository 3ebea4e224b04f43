/*
 * Counts game time up in seconds from the game-start event and shows it on a UI Text with two
 * decimals. It stops and hides on game end and zeroes on restart or quit. TimeNum is the value
 * GameManager saves.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GameTimer : MonoBehaviour 
{
	public bool _pause = false;
    public Text _timer;
	
    private float startTime;

	private float _timerNumber;

	void Awake()
	{
		EventManager.instance._GameStartedEvent += StartTimer;
		EventManager.instance._GameEndedEvent += StopTimer;
		EventManager.instance._GameRestartEvent += Reset;
		EventManager.instance._GameQuitEvent += QuitToMainMenu;
	}
	void Start ()
    {
		_timer.enabled = false;
    }

	IEnumerator TimerTickUp()
	{
		// Setting _pause true ends this loop on the next frame.
		while (!_pause) 
		{
			_timerNumber += Time.deltaTime;
			_timer.text = _timerNumber.ToString("F2");
			yield return null;
		}
	}

	/// <summary>
	/// Does not zero the count, so it resumes from the current value.
	/// </summary>
	public void StartTimer()
	{
		StartCoroutine("TimerTickUp");
		_timer.enabled = true;
	}

	public void PauseTimer()
	{
		StopCoroutine("TimerTickUp");
	}

	void StopTimer()
	{
		StopCoroutine("TimerTickUp");
		_timer.enabled = false;
	}

	void Reset()
	{
		
		_timerNumber = 0f;	
		_timer.text = _timerNumber.ToString("F2");

	}

	void QuitToMainMenu()
	{
		StopTimer();
		Reset();
	}

	public string TimeText
	{
		get { return _timer.text; }

	}
	public float TimeNum
	{
		get { return _timerNumber; }

	}

}
