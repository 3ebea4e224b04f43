/*
 * Moves this object back and forth along the x axis between two limit transforms at a constant
 * speed, turning around whenever it reaches or passes either limit.
 */
using UnityEngine;

public class Aimer : MonoBehaviour {

    public Transform _leftLimit;
    public Transform _rightLimit;

    public float _speed = 0.5f;

    private bool _moveRight = true;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
        Vector3 _pos = transform.position;

        Vector3 _targetPos = _pos;

        // The direction changes only at a limit, so between the limits the last direction is kept;
        // the right limit is tested first.
        if (_pos.x >= _rightLimit.position.x)
        {
            _moveRight = false;
        }
        else if (_pos.x <= _leftLimit.position.x)
        {
            _moveRight = true;
        }

        if(_moveRight)
        {
            // Scaling by Time.deltaTime makes _speed world units per second; y and z are left
            // unchanged.
            _targetPos = new Vector3(_pos.x + _speed * Time.deltaTime, _pos.y, _pos.z);
        }
        else
        {
            _targetPos = new Vector3(_pos.x - _speed * Time.deltaTime, _pos.y, _pos.z);
        }

        this.transform.position = _targetPos;
    }
}
