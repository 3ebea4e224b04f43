/*
 * Keeps one persistent audio manager that plays effects, UI clicks, stingers and music, and
 * switches mixer snapshots. Music alternates between sources A and B. PlayMusic with a track
 * cross-fades from the current channel to the other, and PauseMusicToggle fades the current
 * channel out to a pause or back up. Every snapshot change goes through TransToSnapshot, which
 * records the target so that a stinger's duck returns to Normal only if nothing replaced it. Game
 * pause, unpause and restart events from EventManager switch the snapshots.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

/// <summary>
/// Each value maps to one mixer snapshot field in TransToSnapshot.
/// </summary>
public enum AudioSnapshot
{
	Normal,
	Paused,
	Explosion,
	Sting_Duck
}

public class AudioManager : MonoBehaviour
{
	/// <summary>
	/// Claimed by the first Awake; any later copy destroys itself.
	/// </summary>
	public static AudioManager instance = null;

	public AudioSource _efxSource;
	public AudioSource _uiEfxSource;
	public AudioSource _stingersSource;
	/// <summary>
	/// The pitch range for RandomizeSfx and ButtonClick; the float Random.Range includes both ends.
	/// </summary>
	public float _lowPitchRange = .95f;
	public float _highPitchRange = 1.05f; 
	/// <summary>
	/// The target volume for every music fade-up.
	/// </summary>
	private const float _maxMusicVolume = 0.3f;
	public AudioSource _musicSourceA;
	public AudioSource _musicSourceB;
	public AudioClip _buttonPress;

	// Snapshots
	public UnityEngine.Audio.AudioMixerSnapshot _gameResume;
	public UnityEngine.Audio.AudioMixerSnapshot _gamePaused;
	public UnityEngine.Audio.AudioMixerSnapshot _explosion;
	public UnityEngine.Audio.AudioMixerSnapshot _stingPlayed;

	enum MusicChannel{
		A, B
	};

	/// <summary>
	/// Starts as A, the enum's first value, so the first PlayMusic with a track cross-fades from A
	/// to B.
	/// </summary>
	MusicChannel _currentMusicChannel;
	private AudioSnapshot _currentAudioSnapshot;
	public AudioSnapshot CurrentSnapshot
	{
		get{return _currentAudioSnapshot;}
	}

	void Awake () 
	{
		if (instance == null)
		{
			instance = this;
		} 
		else if (instance != this)
		{
			Destroy (gameObject);
			// Returning here keeps the duplicate from subscribing to events or surviving scene
			// loads.
			return;
		}
		DontDestroyOnLoad(gameObject);
        EventManager.instance._GamePausedEvent += ActivateLowPass;
        EventManager.instance._GameUnPausedEvent += DeactivateLowPass;
        EventManager.instance._GameRestartEvent += ResetAudio;
    }

	public void PlaySingle(AudioClip clip, float _vol =1f)
	{
		_efxSource.PlayOneShot (clip, _vol);
	}

	public void PlaySting(AudioClip clip, float _vol =1f)
	{
		// The duck lasts as long as the clip, then returns to Normal over 0.5 seconds unless another snapshot has taken over.
		StartCoroutine(DuckMusicSfx(clip.length));
		_stingersSource.PlayOneShot (clip, _vol);
	}

	public void RandomizeSfx(float _vol = 1f, params AudioClip[] clips)
	{
		// The integer Random.Range excludes its upper bound, so every index is valid; an empty
		// clip array makes the indexing throw.
		var randIndex = Random.Range (0, clips.Length);
		var randPitch = Random.Range (_lowPitchRange, _highPitchRange);
		// The pitch stays on _efxSource, so later PlaySingle calls reuse it.
		_efxSource.pitch = randPitch;
		_efxSource.PlayOneShot (clips[randIndex], _vol);
	}

	public void PlayMusic()
	{
		// Restarts A from silence up to 0.3 over 0.4 seconds, without changing the current
		// channel.
		_musicSourceA.volume = 0;
		_musicSourceA.Play ();
		_musicSourceA.DOFade (_maxMusicVolume, 0.4f);
	}

	public void PlayMusicWithDelay(AudioClip _track, float _fadeUpTime, float _delay)
	{
		_musicSourceA.volume = 0;
		_musicSourceA.clip = _track;

		_musicSourceA.PlayDelayed (_delay);

		// SetDelay holds the fade until the delayed playback begins.
		_musicSourceA.DOFade (_maxMusicVolume, _fadeUpTime).SetDelay(_delay);
		_currentMusicChannel = MusicChannel.A;
	}

	public void StopMusic()
	{
		_musicSourceA.Stop ();
		_musicSourceB.Stop ();
	}

    public void PlayMusic(AudioClip _track, float _crossFadeTime = 0.5f)
	{
		switch (_currentMusicChannel) 
		{
		case MusicChannel.A:
		{
			// The same clip on the current channel does nothing, so repeated calls don't restart
			// the music.
			if (_track != _musicSourceA.clip)
			{
				_currentMusicChannel = MusicChannel.B;
				_musicSourceB.clip = _track;
				CrossFadeChannel (_musicSourceA, _musicSourceB, _crossFadeTime);
			}
		}
		break;
		case MusicChannel.B:
		{
			if (_track != _musicSourceB.clip)
			{
				_currentMusicChannel = MusicChannel.A;
				_musicSourceA.clip = _track;
				CrossFadeChannel (_musicSourceB, _musicSourceA, _crossFadeTime);
			}
			
		}
		break;
		default:
		{
			_currentMusicChannel = MusicChannel.A;
			_musicSourceA.volume = 0;
			_musicSourceA.Play ();
			_musicSourceA.DOFade (_maxMusicVolume, 0.4f);
		}
		break;
		}

	}

	private void CrossFadeChannel(AudioSource _from, AudioSource _to, float _crossFadeTime)
	{
		// The old source stops only after its fade ends, so both sources play during the
		// cross-fade.
		_from.DOFade (0, _crossFadeTime).OnComplete(() =>{  
			Stop(_from);
		});
		_to.volume = 0;
		_to.Play ();
		_to.DOFade (_maxMusicVolume, _crossFadeTime);
	}
	
	/// <summary>
	/// Only the current channel is toggled; the other source is left untouched.
	/// </summary>
	public void PauseMusicToggle(float fadeTime = 0.4f)
	{
		switch (_currentMusicChannel) 
		{
		case MusicChannel.A:
		{
			ToggleMusic (_musicSourceA, fadeTime);
		}
		break;
		case MusicChannel.B:
		{
			ToggleMusic (_musicSourceB, fadeTime);
		}
		break;
		}
	}

	private void ToggleMusic(AudioSource _source, float fadeTime)
	{
		// fade out and the pause
		if (_source.isPlaying)
		{
			_source.DOFade (0, fadeTime).OnComplete (() => { 
				Pause (_source);
			});
		}
		else // fade up and unpause
		{
			_source.UnPause ();
			_source.DOFade (_maxMusicVolume, fadeTime);
		}
	}
	
	public void ButtonClick()
	{
		_uiEfxSource.pitch = Random.Range (_lowPitchRange, _highPitchRange);
		_uiEfxSource.PlayOneShot (_buttonPress , 0.6f);
	}
	
	/// <summary>
	/// The current snapshot is recorded before the transition so that DuckMusicSfx can test it
	/// later.
	/// </summary>
	public void TransToSnapshot(AudioSnapshot _targetSnapshot, float _transTime)
	{
		switch(_targetSnapshot)
		{
		case AudioSnapshot.Normal:
		{
			_currentAudioSnapshot = AudioSnapshot.Normal;
			_gameResume.TransitionTo(_transTime);
		}
		break;
		case AudioSnapshot.Paused:
		{
			_currentAudioSnapshot = AudioSnapshot.Paused;
			_gamePaused.TransitionTo(_transTime);
		}
		break;
		case AudioSnapshot.Explosion:
		{
			_currentAudioSnapshot = AudioSnapshot.Explosion;
			_explosion.TransitionTo(_transTime);
		}
		break;
		case AudioSnapshot.Sting_Duck:
		{
			_currentAudioSnapshot = AudioSnapshot.Sting_Duck;
			_stingPlayed.TransitionTo(_transTime);
			
		}
		break;
		}
	}

	private void Pause(AudioSource _source)
	{
		_source.Pause ();
	}
	
	private void Stop(AudioSource _source)
	{
		_source.Stop();
	}

	void ActivateLowPass()
	{
		// A 0.01 second transition switches the snapshot almost at once.
		TransToSnapshot (AudioSnapshot.Paused, 0.01f);
	}

	void DeactivateLowPass()
	{
		TransToSnapshot (AudioSnapshot.Normal, 0.01f);
	}

    void ResetAudio()
    {
        TransToSnapshot(AudioSnapshot.Normal, 0.01f);
    }

    IEnumerator DuckMusicSfx(float _duckTime)
    {
        TransToSnapshot(AudioSnapshot.Sting_Duck, 0.1f);
        yield return new WaitForSeconds(_duckTime);
        // For example, a 2 second sting ducks over 0.1 seconds, waits 2 seconds, then returns to
        // Normal over 0.5 seconds, unless a pause switched to Paused in between.
        if (_currentAudioSnapshot == AudioSnapshot.Sting_Duck)
            TransToSnapshot(AudioSnapshot.Normal, 0.5f);
    }

}
