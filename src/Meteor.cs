/*
 * Moves one pooled meteor toward a target while spinning its two sprites, and decides what happens
 * on contact from the other collider's tag. Depending on that tag it splits into two smaller
 * meteors, slows almost to a halt, is deflected, or flashes and goes back to the pool through
 * Destroyed, which resets the state that reuse needs. OnEnable clears leftover coroutines and
 * flash and takes new sorting orders from the launcher on each reuse; Launch must then be called
 * to start motion. The tags Meteor_Deflected and Meteor_Stopped mark the meteor's current role for
 * other meteors' collision checks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Meteor : MonoBehaviour
{
    #region Private Constants

    /// <summary>
    /// Range for the sprite spin in degrees per second; Launch picks a value in it and a random
    /// sign.
    /// </summary>
    private const float _minBaseRotation = 200f;
    private const float _maxBaseRotation = 500f;

    #endregion

    [Header("Needed Scripts")]
    public Launcher _launcher;

    [Header("Enum")]
    public MeteorType _meteorType;

    [Header("Meteor Visual Components")]
    public GameObject _sprite;
    public GameObject _hilightSprite;

    [Header("Meteor Settings")]
    public GameObject _meteorNextSizeDown;
    public float _minMoveSpeed = 0.2f;
    public float _maxMoveSpeed = 1f;

    /// <summary>
    /// Amount to scale meteor speed when split
    /// </summary>
    public float _splitScaler = 1f;

    #region Private variables

    private Vector3 _targetPos;
    private Vector3 _lastPosition;
    private Vector3 _currentDirectionVector;

    private float _randomBaseSpeed;
    /// <summary>
    /// Starts at 1 so the first Update after Launch passes the distance test before the real
    /// distance is measured.
    /// </summary>
    private float _distance = 1f;
    private float _randomBaseRotation;
    private float _speedScaler = 1f;

    private bool _moving;

    /// <summary>
    /// Counts contacts with other stopped meteors while this one is stopped.
    /// </summary>
    private int _collisions = 0;

    /// <summary>
    /// The collider that split this meteor's parent; contacts with it are ignored so fragments are
    /// not hit again at once.
    /// </summary>
    private GameObject _parentCollisionObject;

    private SpriteRenderer _thisSpriteRenderer;
    private SpriteRenderer _highlightSpriteRenderer;

    #endregion

    private void Awake()
    {
        _thisSpriteRenderer = _sprite.GetComponent<SpriteRenderer>();
        _highlightSpriteRenderer = _hilightSprite.GetComponent<SpriteRenderer>();
    }

    // Use this for initialization
    void Start ()
    {
        _thisSpriteRenderer.material.SetFloat("_FlashAmount", 0f);
        _highlightSpriteRenderer.material.SetFloat("_FlashAmount", 0f);

        this.gameObject.tag = "Meteor";

        _parentCollisionObject = null;
    }

    private void OnEnable()
    {
        // Stops coroutines still running from the object's previous use, such as SlowDown or a
        // collision sequence.
        StopAllCoroutines();

        _thisSpriteRenderer.material.SetFloat("_FlashAmount", 0f);
        _highlightSpriteRenderer.material.SetFloat("_FlashAmount", 0f);

        // Each activation takes two new sorting orders, the highlight one above the main sprite,
        // which needs _launcher to be assigned.
        int[] _drawOrderArray = _launcher.GetDrawOrder();

        _thisSpriteRenderer.sortingOrder = _drawOrderArray[0];
        _highlightSpriteRenderer.sortingOrder = _drawOrderArray[1];
    }

    public GameObject ParentsCollisionObject
    {
        get
        {
            return _parentCollisionObject;
        }

        set
        {
            _parentCollisionObject = value;
        }
    }

    #region Functionality

    public void Launch(Vector3 _startPosition, Vector3 _targetPosition)
    {
        transform.position = _startPosition;

        _targetPos = _targetPosition;

        // Resetting _distance matters for reuse, because a meteor that arrived last time keeps a
        // distance below 0.01 and would be destroyed at once.
        _distance = 1f;

        _randomBaseSpeed = Random.Range(_minMoveSpeed, _maxMoveSpeed);

        // Sign is chosen by coin flip, so the spin is between 200 and 500 degrees per second
        // either way.
        _randomBaseRotation = Random.Range(_minBaseRotation, _maxBaseRotation) * ((Random.value < 0.5) ? -1 : 1);
        Debug.Log(_randomBaseRotation);

        _moving = true;
    }

    #endregion

    #region Movement

    private void Update()
    {
        if (_moving)
        {
            // The distance is measured in the previous frame, so the meteor stops once it comes
            // within 0.01 of the target and is then destroyed.
            if (_distance > 0.01f)
            {
                Vector3 _dir = _targetPos - transform.position;

                _distance = _dir.magnitude;

                _currentDirectionVector = _dir / _distance;

                // Translate works in the object's local space; speed is the random base times
                // _speedScaler, which SlowDown reduces and Split sets.
                gameObject.transform.Translate(_currentDirectionVector * (_randomBaseSpeed * _speedScaler) * Time.deltaTime);

                _sprite.transform.Rotate(Vector3.back, _randomBaseRotation * Time.deltaTime);
                // The highlight spins at half the rate of the main sprite.
                _hilightSprite.transform.Rotate(Vector3.back, (_randomBaseRotation / 2f) * Time.deltaTime);
            }
            else
            {
                Destroyed();
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D _col)
    {
        if (_col.gameObject != _parentCollisionObject)
        {
            StartCoroutine(CollisionSequence(_col));
        }
    }

    private IEnumerator CollisionSequence(Collider2D _col)
    {
        // Behaviour depends on the other collider's tag; tags not listed here do nothing.
        switch (_col.transform.tag)
        {
            case "PowerUp_Strength":
                yield return StartCoroutine(FlashMe());

                Split(_col.gameObject);

                break;

            case "PowerUp_Telekinesis":
                Stopped();
                break;

            case "PowerUp_Telepathy":
                yield return StartCoroutine(FlashMe());
                Destroyed();
                break;

            case "PowerUp_ForceField":
                Deflect(_col);
                break;

            case "Earth":
                yield return StartCoroutine(FlashMe());

                // The meteor shakes for 0.25 s and is then destroyed; Collision is raised here and
                // raised again inside Destroyed.
                transform.DOShakePosition(0.25f, 0.05f, 10, 90, false).SetEase(Ease.OutQuad).OnComplete(Destroyed);

                EventManager.instance.Collision();

                break;

            case "Alien":
                yield return StartCoroutine(FlashMe());

                transform.DOShakePosition(0.25f, 0.05f, 10, 90, false).SetEase(Ease.OutQuad).OnComplete(Destroyed);

                EventManager.instance.Collision();

                break;

            case "Meteor_Deflected":
                yield return StartCoroutine(FlashMe());

                Split(_col.gameObject);
                break;

            // When two meteors meet, only a deflected one splits; an ordinary meteor ignores the
            // contact.
            case "Meteor":
                if (this.gameObject.tag == "Meteor_Deflected")
                {
                    yield return StartCoroutine(FlashMe());

                    Split(_col.gameObject);
                }

                break;

            case "Meteor_Stopped":
                // A stopped meteor shakes on its first three contacts with other stopped meteors
                // (count 1, 2, 3) and on the fourth resets the count, flashes and is destroyed.
                if (this.gameObject.tag == "Meteor_Stopped" && _collisions < 3)
                {
                    _collisions += 1;

                    transform.DOShakePosition(0.5f, 0.02f, 10, 90, false).SetEase(Ease.OutQuad);
                }
                else if (this.gameObject.tag == "Meteor_Stopped" && _collisions >= 3)
                {
                    transform.DOShakePosition(0.5f, 0.02f, 10, 90, false).SetEase(Ease.OutQuad);

                    _collisions = 0;

                    yield return StartCoroutine(FlashMe());

                    Destroyed();
                }

                break;
        }
    }

    /// <summary>
    /// Raises MeteorExplode and sets the flash shader value to 1, then waits 0.05 s; the flash is
    /// cleared only by OnEnable when the object is reused.
    /// </summary>
    private IEnumerator FlashMe()
    {
        EventManager.instance.MeteorExplode();

        _thisSpriteRenderer.material.SetFloat("_FlashAmount", 1f);
        _highlightSpriteRenderer.material.SetFloat("_FlashAmount", 1f);

        yield return new WaitForSeconds(0.05f);
    }

    #endregion

    #region Events

    private void Split(GameObject _collisionObj)
    {
        if(_meteorNextSizeDown != null)
        {
            for (int i = 0; i < 2; i++)
            {
                GameObject _tempMeteor = ObjectPooler.instance.Fetch(_meteorNextSizeDown);

                Meteor _tempMeteorScript = _tempMeteor.GetComponent<Meteor>();

                // Activation comes before Launch, so the fragment's OnEnable assigns sorting
                // orders and clears coroutines before it starts moving.
                _tempMeteor.SetActive(true);

                if (this.gameObject.tag == "Meteor_Deflected")
                {
                    _tempMeteor.tag = "Meteor_Deflected";
                }

                if (i == 0)
                {
                    // The two fragments start 0.07 either side of this meteor and aim one unit
                    // right and left of its target, always at z = 0.
                    _tempMeteorScript.Launch(new Vector3(transform.position.x + 0.07f, transform.position.y, 0f), new Vector3(_targetPos.x + 1, _targetPos.y, 0));
                    _tempMeteorScript.ParentsCollisionObject = _collisionObj;
                }
                else
                {
                    _tempMeteorScript.Launch(new Vector3(transform.position.x - 0.07f, transform.position.y, 0f), new Vector3(_targetPos.x - 1, _targetPos.y, 0));
                    _tempMeteorScript.ParentsCollisionObject = _collisionObj;
                }

                // Set after Launch, which does not reset the scaler, so the value survives until
                // the fragment's Destroyed sets it back to 1.
                _tempMeteorScript._speedScaler = _splitScaler;
            }

            Destroyed();
        }
        else if(_meteorNextSizeDown == null)
        {
            Destroyed();
        }
    }

    private void Deflect(Collider2D _col)
    {
        // The normal points from this meteor to the collider's centre, and the current heading is
        // mirrored across it.
        Vector3 _normal = (_col.transform.position - transform.position).normalized;

        Vector3 _newDirectionVector = Vector3.Reflect(_currentDirectionVector, _normal);

        // Scaling by 15 in x and y and 0 in z turns the unit direction into a target 15 units away
        // in the plane.
        _newDirectionVector.Scale(new Vector3(15f, 15f, 0f));

        gameObject.tag = "Meteor_Deflected";

        // Launch picks a new random speed and spin, so a deflected meteor changes speed as well as
        // direction.
        Launch(transform.position, transform.position + _newDirectionVector);
    }

    private void Stopped()
    {
        gameObject.tag = "Meteor_Stopped";

        StartCoroutine(SlowDown());
    }

    private IEnumerator SlowDown()
    {
        // Multiplying by 0.97 every frame takes about 152 frames to fall to 0.01, since 0.97^152
        // is about 0.0098; the spin decays at the same rate, and the meteor stays in its moving
        // state.
        while (_speedScaler > 0.01)
        {
            _speedScaler *= 0.97f;

            _randomBaseRotation *= 0.97f;

            yield return null;
        }

        StopCoroutine(SlowDown());
    }

    private void CreateParticles()
    {
        switch (_meteorType)
        {
            case MeteorType.Large:

                // Particles are fetched from the pool by name according to this meteor's size.
                ObjectPooler.instance.Fetch("Large_Meteor_Particles", transform.position, Quaternion.identity);

                break;

            case MeteorType.Medium:

                ObjectPooler.instance.Fetch("Medium_Meteor_Particles", transform.position, Quaternion.identity);

                break;

            case MeteorType.Small:

                ObjectPooler.instance.Fetch("Small_Meteor_Particles", transform.position, Quaternion.identity);

                break;
        }
    }

    private void Destroyed()
    {
        CreateParticles();

        EventManager.instance.Collision();

        // Scaler, tag, parent collider and moving flag are reset because the pooled object is
        // reused and Launch does not clear all of them.
        _speedScaler = 1f;

        gameObject.tag = "Meteor";

        _parentCollisionObject = null;

        _moving = false;

        ObjectPooler.instance.Discard(this.gameObject);
    }

    private IEnumerator DestroyCountdown(float _delay)
    {
        yield return new WaitForSeconds(_delay);

        Destroyed();
    }

    #endregion
}
