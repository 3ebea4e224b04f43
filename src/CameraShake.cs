/*
 * Shakes the camera with DOTween on collision, deflect, world-explosion and rocket-explosion
 * events. _shaking keeps light shakes from overlapping. The two heavy shakes instead kill the
 * tagged tweens, snap back to the default position and take over. ResetShake clears the flag when
 * a shake completes.
 */
using UnityEngine;
using DG.Tweening;

public class CameraShake : MonoBehaviour
{
	private bool _shaking;
	private float _shakeMin;
	private float _shakeMax;
	public float _shakeStrength = 0.01f;
	private Vector3 _cameraDefaultPos;

	#region Unity Methods
	void Awake() {
		EventManager.instance._CollisionEvent += Shake;
		EventManager.instance._DeflectEvent += Bounce;
		EventManager.instance._WorldExplodeEvent += EarthCollideShake;
		EventManager.instance._RocketExplodeEvent += RocketExplodeShake;

		_cameraDefaultPos = transform.position;


	}

	void Start () 
	{
		// Light shakes vary ±30% around _shakeStrength, so 0.01 gives 0.007 to 0.013.
		_shakeMin = _shakeStrength - (_shakeStrength *0.3f);
		_shakeMax = _shakeStrength + (_shakeStrength * 0.3f);

	}
	void Update () 
	{
	}
	#endregion

#region Camera Shake
	void Shake()
	{
		if (!_shaking)
		{
			_shaking = true;
			var _amount = Random.Range(_shakeMin, _shakeMax);
			transform.DOShakePosition(0.3f,  _amount, 10, 90, false).SetId("shake").OnComplete(ResetShake);
		}
	}

	void Bounce()
	{
		if (!_shaking)
		{
			_shaking = true;
			// Deflects shake at 80% of that range and for longer.
			var _amount = Random.Range(_shakeMin * 0.8f, _shakeMax * 0.8f);
			transform.DOShakePosition(0.4f,  _amount, 10, 90, false)
				.SetId("shake")
				.OnComplete(ResetShake);

		}
	}

	void EarthCollideShake()
	{
		_shaking = true;
		DOTween.Kill("shake", false);
		DOTween.Kill("rocketShake", false);
		// Snapping back first keeps the offset left by a killed tween from becoming the new rest
		// position.
		transform.position = _cameraDefaultPos;
		var _amount = Random.Range(0.2f, 0.3f);
		transform.DOShakePosition(1.0f, 0.3f, 18, 90, false)
			.SetEase(Ease.OutSine)
			.OnComplete(ResetShake);
	}

	void RocketExplodeShake()
	{
		_shaking = true;
		DOTween.Kill("shake", false);
		transform.position = _cameraDefaultPos;
		var _amount = Random.Range(0.3f, 0.4f);
		transform.DOShakePosition(0.7f, 0.2f, 14, 90, false)
			.SetEase(Ease.OutSine)
			.SetId("rocketShake")
			.OnComplete(ResetShake);
	}

	void ResetShake()
	{
		_shaking = false;
	}

#endregion
}
