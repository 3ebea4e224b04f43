/*
 * Other scripts subscribe to the game events here and call the matching method, which raises the
 * event only when it has subscribers. The instance property finds the scene's EventManager on
 * first use and marks its object to survive scene loads. PlaySFX is separate from the events and
 * plays a clip through the SFX singleton's audio source.
 */
using UnityEngine;

public class EventManager : MonoBehaviour
{
	public delegate void GameEventCallback();
	/// <summary>
	/// The string carries the kind of score to every subscriber.
	/// </summary>
	public delegate void ScoreCallback(string _type);

	public event GameEventCallback _SplashScreenStartedEvent;
	public event GameEventCallback _TutorialStartedEvent;
	public event GameEventCallback _GameStartedEvent;
	public event GameEventCallback _GameEndedEvent;
	public event GameEventCallback _GameQuitEvent;
	public event GameEventCallback _GameRestartEvent;
	public event GameEventCallback _WorldExplodeEvent;
	public event GameEventCallback _LevelIncreaseEvent;
	public event ScoreCallback _ScoreEvent;
	public event GameEventCallback _CollisionEvent;
	public event GameEventCallback _DeflectEvent;
	public event GameEventCallback _MeteorExplodeEvent;
	public event GameEventCallback _RocketExplodeEvent;
	public event GameEventCallback _GamePausedEvent;
	public event GameEventCallback _GameUnPausedEvent;
	public event GameEventCallback _ActivateHTMLEvent;
	public event GameEventCallback _DeactivateHTMLEvent;

	private static EventManager _instance;
	public static EventManager instance
	{
		get
		{
			// The lookup runs only while no instance is held. If the scene has no EventManager,
			// FindObjectOfType returns null and reading _instance.gameObject throws.
			if (_instance == null) {

				_instance = FindObjectOfType<EventManager>();
				DontDestroyOnLoad(_instance.gameObject);
			}

			return _instance;

		}
	}

	#region Game Flow

	public void SplashScreenStarted()
	{
		// The null check is needed because invoking an event that has no subscribers throws a
		// NullReferenceException.
		if (_SplashScreenStartedEvent != null)
			_SplashScreenStartedEvent();
	}

	public void TutorialStart()
	{
		if (_TutorialStartedEvent != null)
			_TutorialStartedEvent();
	}

	public void GameStarted()
	{
		if (_GameStartedEvent != null)
			_GameStartedEvent();
	}

	public void GameEnded()
	{
		if (_GameEndedEvent != null)
			_GameEndedEvent();
	}

	public void GameQuit()
	{
		if (_GameQuitEvent != null)
			_GameQuitEvent();
	}

	public void GameRestart()
	{
		if (_GameRestartEvent != null)
			_GameRestartEvent();
	}

	public void WorldExplode()
	{
		if (_WorldExplodeEvent != null)
			_WorldExplodeEvent();
	}

	public void LevelIncrease()
	{
		if (_LevelIncreaseEvent != null)
			_LevelIncreaseEvent();
	}

	public void Score(string _type)
	{
		if (_ScoreEvent != null)
			_ScoreEvent(_type);
	}

	#endregion

	#region Collisions

	public void Collision()
	{
		if (_CollisionEvent != null)
			_CollisionEvent();
	}

	public void Deflect()
	{
		if (_DeflectEvent != null)
			_DeflectEvent();
	}

	public void MeteorExplode()
	{
		if (_MeteorExplodeEvent != null)
			_MeteorExplodeEvent();
	}

	public void RocketExplode()
	{
		if (_RocketExplodeEvent != null)
			_RocketExplodeEvent();
	}

	#endregion

	#region Pause And HTML

	public void PauseGame()
	{
		if (_GamePausedEvent != null)
			_GamePausedEvent();
	}

	public void UnPauseGame()
	{
		if (_GameUnPausedEvent != null)
			_GameUnPausedEvent();
	}

	public void ActivateHTML()
	{
		if (_ActivateHTMLEvent != null)
			_ActivateHTMLEvent();
	}

	public void DeactivateHTML()
	{
		if (_DeactivateHTMLEvent != null)
			_DeactivateHTMLEvent();
	}

	#endregion

	#region Audio

	public void PlaySFX(AudioClip _clip, float _volume, float _pitch, float _delay)
	{
		// Every call uses the one shared source. A new call replaces the clip, volume and pitch of
		// any sound still playing or waiting, and the delay is in seconds.
		AudioSource _source = SFX.instance.audio;
		_source.clip = _clip;
		_source.volume = _volume;
		_source.pitch = _pitch;
		_source.PlayDelayed(_delay);
	}

	#endregion
}
