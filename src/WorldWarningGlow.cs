/*
 * Makes a warning glow and sound around the world that grow stronger with the number of colliders
 * inside its box. Each frame, Update counts the colliders overlapping the cached collider bounds.
 * When any are present, it pulses the sprite alpha and pulls the warning volume toward a level set
 * by that count. When none are present, the glow drains away and the sound fades out and then
 * stops.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class WorldWarningGlow : MonoBehaviour {

	private Collider2D _col;

	private List<GameObject> _trackedObjects;
	private int _numberOfMeteors;

	private SpriteRenderer _sprite;
	private float _endAlpha;

	public AudioSource _warningSFX;

	private Vector3 _checkAreaTopLeft;
	private Vector3 _checkAreaBottomRight;

	/// <summary>
	/// The count can never exceed this buffer's length of 10.
	/// </summary>
	private Collider2D[] _overlappingColliders = new Collider2D[10];


	// Use this for initialization
	void Start () {
	
		_col = gameObject.GetComponent<Collider2D>();
		_trackedObjects = new List<GameObject>();
		_numberOfMeteors = 0;
		_sprite = gameObject.GetComponent<SpriteRenderer>();


		// Set Area to check with NonAlloc
		_checkAreaTopLeft = GetComponent<BoxCollider2D>().bounds.min;
		_checkAreaBottomRight = GetComponent<BoxCollider2D>().bounds.max;

		Debug.Log("Warning Area = " + _checkAreaTopLeft + " " + _checkAreaBottomRight);



	}


	void Update()
	{

		// Counts from 1 to 10 set both the glow and the volume.
		_numberOfMeteors = Physics2D.OverlapAreaNonAlloc( _checkAreaTopLeft, _checkAreaBottomRight, _overlappingColliders, 256);


		if (_numberOfMeteors > 0) {

			// I'm ON
			float _sinTime = Mathf.PingPong( Mathf.Sin(Time.time / 0.4f), 0.6f);
			_sprite.color = new Color(1,1,1, _sinTime * (_numberOfMeteors * 0.2f));

			// Set the _endAlpha for when we stop being on
			_endAlpha = _sprite.color.a;



			// The target volume is 0.12 for each collider, so three colliders give 0.36.
			float _endVol =  0.6f * (_numberOfMeteors * 0.2f);

			_warningSFX.volume = Mathf.Lerp ( _warningSFX.volume, _endVol, Time.deltaTime);
				

			if( _warningSFX.isPlaying == false) {

				_warningSFX.volume = 0;
				_warningSFX.Play();

				_warningSFX.DOFade( _endVol, 0.8f);

			}








		} else {

			if( _sprite.color.a >0.001f ) {

				// I'm OFF
				_sprite.color = new Color(1,1,1, Mathf.Max ( _sprite.color.a - _endAlpha * Time.deltaTime/0.1f, 0 ) );


				_warningSFX.DOFade( 0, 0.8f).OnComplete(StopAudio);

			} 

		}




	}


	void StopAudio() {

			_warningSFX.Stop();
	}



}
