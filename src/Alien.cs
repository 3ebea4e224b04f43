/*
 * Flies an alien from just off the left screen edge to just off the right, bobbing on a sine wave,
 * with engine audio panned by progress. Activate waits out _minSecondsBeforeNextAppearance and
 * until the _topLeft/_bottomRight area holds no layer-8 collider, then sets _active. Update moves
 * it and, on arrival, parks it, reports a score unless it was hit, and calls Run again, so passes
 * repeat. A meteor hit sends it back to its start, and Reset, on restart or quit, stops all of it.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Alien : MonoBehaviour 
{
	#region Variables

	[Header("Checking Bounds")]
	public Transform _topLeft;
	public Transform _bottomRight;
	[Header("Sine Wave Settings")]
	public float _yPositionChangeAmount = 0.1f;			
	public float _yPositionChangeLength = 2f;	

	[Header("Particle Exhaust")]
	public ParticleSystem _particles;
	[Header("Speech Bubble")]
	public GameObject _speechBubble;
	public AnimationCurve _speechBubbleAnimOut;
	[Header("Audio Sting Clips")]
	public AudioClip _alienStartAudioClip;
	public AudioClip _alienSuceedAudioClip;
	public AudioClip _alienFailAudioClip;
	[Header("Vertical Start End Area")]
	public float _startEndYArea = .5f;
	[Header("Misc")]
	public float _speed = 2f;
	public float _minSecondsBeforeNextAppearance = 10;
	public bool _test = true;

	private float _timeStarted;
	private float _yPos;
	private bool _active;
	private Vector3 _startPos;
	private Vector3 _endPos;
	private float _distance;
	private float _endPosX = 2f;
	private float _startPosX;
	private Vector3 _startingPosition;
	private float _timeElapsed;
	private AudioSource _audioSource;
	private bool _audioRunning;
	private bool _wasHit;
	private bool _visibility;
	private float _spriteWidth;
	private bool _gameIsActive;

	#endregion

	#region Unity Methods
	void Awake()
	{
		// Game start both begins the appearance cycle and enables stings; world explosion only
		// silences stings and leaves passes running.
		EventManager.instance._GameStartedEvent += Run;
		EventManager.instance._GameStartedEvent += GameIsActive;
		EventManager.instance._GameRestartEvent += Reset;
		EventManager.instance._GameQuitEvent += Reset;
		EventManager.instance._WorldExplodeEvent += GameIsInactive;
		_audioSource = GetComponent<AudioSource>();
		// Right screen edge in world units plus 0.7 of the sprite width, so the alien starts and
		// ends fully off screen; an edge at x 3 and a width of 1 give 3.7, and the start mirrors
		// it to -3.7.
		_endPosX = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width,0,0)).x + (gameObject.GetComponent<SpriteRenderer>().bounds.size.x * .5f) * 1.4f;
		_startPosX = _endPosX * -1f;

	}

	void Start () 
	{
		
		_startingPosition = transform.position;
		_yPos = transform.position.y;
		_timeStarted = Time.time;
		_speechBubble.SetActive(false);
		

	}

	void Update () 
	{		

		// The phase counts from Start, so one bob cycle lasts 2π × _yPositionChangeLength seconds,
		// about 12.6 s at the default 2.
		float yPositionChange = Mathf.Sin((Time.time - _timeStarted) / _yPositionChangeLength);

		if (_active) 
		{
			Vector3 _direction = _endPos - transform.position;
			_distance = _direction.magnitude;
			_direction = _direction / _distance;		// This is now the normalized direction, cheaper than than 2 method calls.

			// The sine term is added after normalizing, so the path drifts up and down by up to
			// _yPositionChangeAmount times _speed per second.
			_direction = new Vector3(_direction.x, _direction.y + yPositionChange * _yPositionChangeAmount, _direction.z);

			gameObject.transform.Translate(_direction * _speed * Time.deltaTime);

			if (!_audioRunning) 
			{
				_audioRunning = true;
				StartCoroutine("AudioSFX");
			}

			// Arrival means less than one frame's step remains; at _speed 2 and 60 fps that is
			// about 0.033 units, so the alien cannot overshoot and jitter.
			if (_distance < _speed * Time.deltaTime) 
			{
				_active = false;
				_particles.Stop();	
				transform.position = _startingPosition;
				transform.localScale = new Vector3(1,1,1);
				// A pass that was hit earns no score, and the success sting also needs the game to
				// be active.
				if (!_wasHit) 
				{
					EventManager.instance.Score("Alien");
					if (_gameIsActive)
						AudioManager.instance.PlaySting(_alienSuceedAudioClip,1);
				}

				_wasHit = false;
				if (_audioRunning) 
				{
					_audioRunning = false;
				}	

				_speechBubble.SetActive(false);

				Run();

			}
		}	
	}
	#endregion

	#region Run
	void Run()
	{	
		StartCoroutine("Activate");
	}
	#endregion

	#region State
	void GameIsActive()
	{
		_gameIsActive = true;
	}

	void GameIsInactive()
	{
		_gameIsActive = false;
	}
	#endregion

	#region Activate
	IEnumerator Activate()
	{
		Collider2D[] _results = new Collider2D[1];
		// Start and end heights are picked independently within ±_startEndYArea/2 of the current
		// y, so ±0.25 at the default 0.5, and the path may slope.
		_startPos = new Vector3(_startPosX, transform.position.y + Random.Range(-_startEndYArea,_startEndYArea) / 2, transform.position.z);
		_endPos = new Vector3(_endPosX, transform.position.y + Random.Range(-_startEndYArea,_startEndYArea) / 2, transform.position.z);
		transform.position = _startPos;

		while (true) 
		{

			_timeElapsed += Time.deltaTime;

			if (_timeElapsed > _minSecondsBeforeNextAppearance) 
			{
				
				if (Physics2D.OverlapAreaNonAlloc(_topLeft.position,_bottomRight.position, _results, 1 << 8) == 0)
				{
					_active = true;
					if (_gameIsActive)
						AudioManager.instance.PlaySting(_alienStartAudioClip,1);

					_particles.Play();
					_timeElapsed = 0f;
					StopCoroutine("Activate");
				}
				yield return new WaitForSeconds (0.25f);
			}

			yield return null;
		}
	}
	#endregion

	#region Audio
	IEnumerator AudioSFX () 
	{	
		_audioSource.volume = 0f;
		_audioSource.Play();
		_audioSource.DOFade(0.75f, 1.0f);

		// Captured on the pass's first frame; progress is the share of this distance covered, so
		// 3.7 left of 7.4 gives 0.5 and a centred pan.
		var startDistance = _distance; 
		float currentDistance; 
		float progress;
		while (_audioRunning)
		{
			currentDistance = (startDistance - _distance); 
			progress = currentDistance / startDistance;

			_audioSource.panStereo = Mathf.Lerp(-1f, 1f, progress); // You can use easing functions for this instead of linear Mathf.Lerp if you'd like. 

			// Testing for exactly 0.75 waits for the fade-in to finish and keeps the fade-out from
			// restarting every frame once the volume starts falling.
			if (_audioSource.volume == 0.75f && progress > 0.85f) {
				_audioSource.DOFade(0f, 1.0f);
			}
			yield return null;
		}
		_audioSource.Stop();
		StopCoroutine("AudioSFX");
	}
	#endregion

	#region Trigger
	void OnTriggerEnter2D(Collider2D _col)
	{
		if (_active && !_test) {
			
		if (_col.transform.tag == "Meteor" || _col.transform.tag == "Meteor_Deflected" || _col.transform.tag == "Meteor_Stopped") 
		{	
			if (!_wasHit) {
				AudioManager.instance.PlaySingle(_alienFailAudioClip, 1);
				_wasHit = true;
			}
			_speechBubble.SetActive(true);
			_speechBubble.transform.localScale = new Vector3(0.01f,0.01f,0.01f);
			_speechBubble.transform.DOScale(new Vector3(1,1,1), 0.8f).SetEase(_speechBubbleAnimOut);

			
			StartCoroutine("FlashRed");

			transform.DOShakePosition(1,0.1f,10,90,false)
				.SetEase(Ease.OutQuad);

			// Retargeting to the start point sends it back the way it came, and the negative x
			// scale flips the sprite; the arrival branch restores both.
			_endPos = _startPos;
			transform.localScale = new Vector3(-1,1,1);

		}

	}

	}
	#endregion

	#region Flash Red
	IEnumerator FlashRed() 
	{
		float _flashTime = 0;
		while (true) 
		{
			// Flash strength swings between 0 and 0.65 with a period of about 0.31 s, and after 10
			// s it is cleared to 0.
			float _flash = (Mathf.Sin((Time.time - _timeStarted) / 0.05f) + 1f) / 2f;
			gameObject.GetComponent<SpriteRenderer>().material.SetFloat("_FlashAmount", _flash * 0.65f);
			_flashTime += Time.deltaTime;
			if (_flashTime > 10) {
				gameObject.GetComponent<SpriteRenderer>().material.SetFloat("_FlashAmount", 0);
				StopCoroutine("FlashRed");
			}
			yield return null;
		}
	}
	#endregion

	#region Reset
	void Reset()
	{
		// Ends Activate, AudioSFX and FlashRed, so no pass starts again until Run is called.
		StopAllCoroutines();
		_audioSource.Stop();
		_particles.Stop();
		_particles.Clear();
		_audioRunning = false;
		transform.position = _startingPosition;
		transform.localScale = new Vector3(1,1,1);
		_timeElapsed = 0;
		gameObject.GetComponent<SpriteRenderer>().material.SetFloat("_FlashAmount", 0);
		_active = false;
		_speechBubble.SetActive(false);
	}
	#endregion

}
