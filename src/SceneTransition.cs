/*
 * Covers the screen with a sprite fade, switches the game state while it is hidden, then fades
 * back out and moves the sprite off screen; Awake must cache the renderer before Transition is
 * called.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;

public class SceneTransition : MonoBehaviour {

	public GameObject _screenHider;
	public float _fadeTime = 0.5f;

	private SpriteRenderer _spriteRenderer;

	void Awake()
	{
		_spriteRenderer = _screenHider.GetComponent<SpriteRenderer>();

		//transport off screen
		_screenHider.transform.position = new Vector3 (-20f, 0f, 0f);
	}

	private IEnumerator TransToScene(GameState _triggerState)
	{
		Tween _tween = _spriteRenderer.DOFade(1, _fadeTime);
		yield return _tween.WaitForCompletion();
		// The state changes only after the fade-in finishes, so the switch happens behind an
		// opaque screen.
		GameManager.instance.State = _triggerState;

		Tween _fadeOut = _spriteRenderer.DOFade(0, _fadeTime);
		yield return _fadeOut.WaitForCompletion();

		//transport the screen hider off screen again once transitioned to the next screen
		_screenHider.transform.position = new Vector3 (-20f, 0f, 0f);
	}

	public void Transition(GameState _triggerState)
	{
		//transport on screen
		_screenHider.transform.position = new Vector3 (0f, 0f, 0f);
		// Resets to transparent black so each fade-in starts from zero alpha.
		_spriteRenderer.color = new Color32 (0, 0, 0, 0);
		StartCoroutine(TransToScene(_triggerState));
	}
}
