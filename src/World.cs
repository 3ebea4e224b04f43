/*
 * Handles the world being hit by a meteor and then restores it for the next round. While _test is
 * false, the first meteor collider to enter the trigger starts a red flash and raises the
 * WorldExplode event. It also runs a timed sequence that swaps in the destroyed sprite, plays two
 * sounds, hides the bands, fades and resets the explosion, and sets the game state to GameEnd. The
 * _hit flag allows only one explosion until a restart or quit event calls Reset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class World : MonoBehaviour {



	// This script is attached to the world its the end of the debug mode line



	public GameObject _WorldSprite;
	public GameObject _worldExplosion;
	public GameObject _destroyedWorld;
	public GameObject _colouredBands;
	public AudioClip _destroySFX;
	public AudioClip _destroyedStingAudioClip;

	public bool _test = true;


	private bool _hit;
	private Vector3 _startPos;
	private float _worldExplosionAlpha;


	void Awake()
	{
		EventManager.instance._GameRestartEvent += Reset;	
		EventManager.instance._GameQuitEvent += Reset;

		// Captured before any fade so the explosion's original alpha can be restored after it
		// fades to zero.
		_worldExplosionAlpha = _worldExplosion.GetComponent<SpriteRenderer>().color.a;
	}

	// Use this for initialization
	void Start () {

		// The explosion starts almost invisibly small, and DOScale grows it from this size.
		_worldExplosion.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);

		_startPos = _worldExplosion.transform.position;


		_destroyedWorld.SetActive(false);

	}



	void OnTriggerEnter2D (Collider2D _col) {

		if( _hit == false &&  _test == false) {

			if( _col.transform.tag == "Meteor" || _col.transform.tag == "Meteor_Deflected" || _col.transform.tag == "Meteor_Stopped" ) {

				// Started by name so that FlashRed can stop itself with the string overload of
				// StopCoroutine.
				StartCoroutine("FlashRed");
			
				_hit = true;
				EventManager.instance.WorldExplode();
				StartCoroutine(WorldExplode());
			}

		}
	}

	IEnumerator WorldExplode()
	{
	
		// The timeline runs 0.4 s to the debris, 0.6 s more to the sting and 0.9 s more to the
		// band hide. After another 1.3 s the explosion is reset and the state changes, about 3.2 s
		// after the hit.
		_worldExplosion.transform.DOScale( new Vector3(15, 15, 15), 2.5f);

		_WorldSprite.SetActive(false);

		yield return new WaitForSeconds(0.4f);

		_destroyedWorld.SetActive(true);

		EventManager.instance.PlaySFX( _destroySFX, 0.7f, 1f, 0);


		yield return new WaitForSeconds(0.6f);

		EventManager.instance.PlaySFX( _destroyedStingAudioClip, 0.8f, 1f, 0);


		yield return new WaitForSeconds(0.9f);
		_colouredBands.SetActive(false);

		_worldExplosion.GetComponent<SpriteRenderer>().DOFade(0, 1.2f);

		yield return new WaitForSeconds(1.3f);
		_worldExplosion.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);

		_worldExplosion.GetComponent<SpriteRenderer>().color = new Color( 
			_worldExplosion.GetComponent<SpriteRenderer>().color.r, 
			_worldExplosion.GetComponent<SpriteRenderer>().color.g, 
			_worldExplosion.GetComponent<SpriteRenderer>().color.b, 
			_worldExplosionAlpha );

		GameManager.instance.State = GameState.GameEnd;

		yield break;
	}



	IEnumerator FlashRed()
	{
		float _flashTime = 0;

		while ( true ) {

			// The result swings between 0 and 1 with a period of about 0.31 s (2π × 0.05). After
			// scaling by 0.75, the flash amount ranges from 0 to 0.75.
			float _flash = ( Mathf.Sin(Time.time / 0.05f) +1 ) / 2;

			_WorldSprite.GetComponent<SpriteRenderer>().material.SetFloat("_FlashAmount", _flash * 0.75f );
			_flashTime += Time.deltaTime;

			// Once 3 s of frame time has built up, the shader flash is cleared and the coroutine
			// ends.
			if ( _flashTime  > 3 ) {

				_WorldSprite.GetComponent<SpriteRenderer>().material.SetFloat("_FlashAmount", 0.0f );
				StopCoroutine("FlashRed");
			}



			yield return null;

		}



	}

	void Reset()
	{

		// This also cuts off an explosion or flash in progress, so the steps after it restore the
		// visuals those coroutines would have changed.
		StopAllCoroutines();
		_WorldSprite.SetActive(true);
		_destroyedWorld.SetActive(false);
		_colouredBands.SetActive(true);
		_WorldSprite.GetComponent<SpriteRenderer>().material.SetFloat("_FlashAmount", 0.0f );


		_hit = false;
	}
}
