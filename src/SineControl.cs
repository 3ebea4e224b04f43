using UnityEngine;

public class SineControl : MonoBehaviour {


	public float _startNumber;

	private float _timeStarted;
	public float _wavelength = 1.0f;
	public float _amplitude = 1.0f;


	// Use this for initialization
	void Start () {
	
		_timeStarted = Time.time;

	}
	
	// Update is called once per frame
	void Update () {
	
		float _sinOutput = Mathf.Sin((Time.time - _timeStarted)/_wavelength);


		Debug.Log( _startNumber + (_sinOutput * _amplitude) );

	}
}
