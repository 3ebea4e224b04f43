using UnityEngine;

public class RotateMe : MonoBehaviour {

	public float _rotationSpeed = 1f;

	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

		// Speed is in degrees per second, so 1 takes 360 seconds per turn.
		transform.Rotate (Vector3.back, _rotationSpeed * Time.deltaTime);
	}
}
