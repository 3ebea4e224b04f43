/*
 * Twinkles a sprite's alpha with a sine wave, and each star picks its own wavelength at random in
 * Start.
 */
using UnityEngine;

public class StarCtrl : MonoBehaviour 
{
	public float _alphaChangeAmount = 0.1f;
	public float _alphaChangeLengthMin = 0.5f;
	public float _alphaChangeLengthMax = 3;

	private float _timeStarted;
	private float _wavelength;
	private SpriteRenderer _spriteRenderer;
	private Color _startColor;
	
	
	// Use this for initialization
	void Start () 
	{
		_spriteRenderer = GetComponent<SpriteRenderer> ();
		_startColor = _spriteRenderer.color;
		_timeStarted = Time.time;
		// For example, a wavelength range of 0.5 to 3 gives periods from about 3.1 to about 18.8
		// seconds.
		_wavelength = Random.Range (_alphaChangeLengthMin, _alphaChangeLengthMax);
	}
	
	// Update is called once per frame
	void Update ()
	{
		float alphaOffsetScalar = Mathf.Sin((Time.time - _timeStarted) / _wavelength);
		
		// The alpha swings by at most _alphaChangeAmount either side of its starting value.
		_spriteRenderer.color = new Color(_startColor.r, _startColor.g, _startColor.b, _startColor.a + (alphaOffsetScalar * _alphaChangeAmount));
	}
}
