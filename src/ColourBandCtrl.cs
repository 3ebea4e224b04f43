/*
 * Oscillates a sprite's alpha, its y position and, optionally, its x and y scale around their
 * starting values, using sines of the elapsed time. Each channel has its own amplitude and length,
 * and _offset shifts all three phases together.
 */
using UnityEngine;

public class ColourBandCtrl : MonoBehaviour 
{
	[Header("Alpha")]
	public float _alphaChangeAmount = 0.1f;
	public float _alphaChangeLength = 2f;

	[Header("Position")]
	public float _yPositionChangeAmount = 0.1f;
	public float _yPositionChangeLength = 2f;

	[Header("Scale")]
	public float _scaleXYChangeAmount = 0.1f;
	public float _scaleXYChangeLength = 2f;

	[Header("Active Channels")]
	public bool _alpha = true;
	public bool _position = true;
	/// <summary>
	/// Doubled in Start, so the slider's 0 to 1 becomes a time shift of 0 to 2 seconds.
	/// </summary>
	[Range(0,1)]
	public float _offset;
	public bool _scale = false;

	private float _timeStarted;
	private SpriteRenderer _spriteRenderer;
	private Color _startColor;
	private float _yPos;
	private Vector3 _startScale;
	
	
	
	// Use this for initialization
	void Start () 
	{
		_spriteRenderer = GetComponent<SpriteRenderer> ();
		_startColor = _spriteRenderer.color;
		_yPos = transform.position.y;
		_startScale = transform.localScale;
		_timeStarted = Time.time;
		_offset *= 2;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// ALPHA
		float alphaOffsetScalar = Mathf.Sin((Time.time - (_timeStarted + _offset)) / _alphaChangeLength);
		// POSITION
		float positionOffsetScalar = Mathf.Sin((Time.time - (_timeStarted + _offset)) / _yPositionChangeLength);
		// SCALE
		float scaleOffsetScalar = Mathf.Sin((Time.time - (_timeStarted + _offset)) / _scaleXYChangeLength);

		if (_alpha)
		{
			// For example, a starting alpha of 0.5 with an amount of 0.1 swings between 0.4 and
			// 0.6.
			_spriteRenderer.color = new Color(_startColor.r, _startColor.g, _startColor.b, _startColor.a + (alphaOffsetScalar * _alphaChangeAmount));
		}
		if (_position)
		{
			// Reads the current x and z each frame, so other movement on those axes is kept.
			transform.position = new Vector3 (transform.position.x, _yPos + (positionOffsetScalar * _yPositionChangeAmount), transform.position.z);
		}
		if (_scale)
		{
			// Scales x and y by the same offset and leaves z unchanged.
			transform.localScale = new Vector3(_startScale.x + (scaleOffsetScalar * _scaleXYChangeAmount), _startScale.y + (scaleOffsetScalar * _scaleXYChangeAmount), transform.localScale.z);
		}


	}
}
