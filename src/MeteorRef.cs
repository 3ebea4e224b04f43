/*
 * Drives one pooled meteor from launch to removal. CreateNew sets the draw order, a short
 * invincibility window and the state, then MoveTo picks a random speed and spin; Update moves the
 * meteor straight at its target and discards it on arrival. A trigger hit chooses by the other
 * object's tag between splitting into two smaller meteors, deflecting off a force field and
 * blowing up. Destroy flashes, waits 0.05 s, spawns particles, may report score and hands the
 * object back to ObjectPooler. Global events can blow up or silently remove every live meteor.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class MeteorRef : MonoBehaviour
{
    /// <summary>
    /// Spin bounds in degrees per second. MoveTo picks a value between them and reverses its sign
    /// about half the time.
    /// </summary>
    private const float _minBaseRotation = 175f;
    private const float _maxBaseRotation = 250f;

    [Header("Enum")]
    public MeteorType _meteorType;

    [Header("Meteor Visual Components")]
    public GameObject _sprite;
    public GameObject _hilightSprite;
    public ParticleSystem _particleTrail;

    [Header("Meteor Settings")]
    public float _minMoveSpeed = 0.2f;
    public float _maxMoveSpeed = 1f;
    public float _splitScaler = 1f;
    /// <summary>
    /// Prefab that Split spawns twice; when it is null, a split only destroys this meteor.
    /// </summary>
    public GameObject _meteorNextSizeDown;

    [Header("MeteorSFX")]
    public AudioClip[] _meteorExplosionClips;
    public AudioClip _deflectSFX;

    [Header("Other Stuff")]
    public bool _inPool;
    public MeteorState _state;

    private Launcher _launcher;
    private Vector3 _targetPos;
    private Vector3 _lastPosition;
    private float _movedInX;

    /// <summary>
    /// Unit vector toward the target as of the last Update; Deflect uses it as the incoming
    /// direction.
    /// </summary>
    private Vector3 _currentDirectionVector;

    /// <summary>
    /// Distance left to the target. Update moves the meteor only while this is above 0.01, so
    /// MoveTo resets it to 1 to start motion again.
    /// </summary>
    private float _distance = 1f;
    private float _speedScaler = 1f;
    private float _randomBaseSpeed;
    private float _randomBaseRotation;
    private GameObject _parentObject;
    private GameObject _parentCollisionObject;
    private bool _invincible = false;
    private SpriteRenderer _thisSpriteRenderer;
    private SpriteRenderer _highlightSpriteRenderer;

    /// <summary>
    /// The order matters because Update and OnTriggerEnter2D compare states with &gt;= and &lt;=:
    /// Moving through Destroyed keep moving, and Moving through Deflected react to hits.
    /// </summary>
    public enum MeteorState
    {
        Inactive,
        Active,
        Moving,
        Collided,
        Deflected,
        Destroyed,
        Deleted
    }

    #region Getters / Setters
    public GameObject ParentObject
    {
        get
        {
            return _parentObject;
        }

        set
        {
            _parentObject = value;
        }
    }
    public GameObject ParentCollisionObject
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
    public bool Invincible
    {
        get
        {
            return _invincible;
        }

        set
        {
            _invincible = value;
        }
    }

    public MeteorState State
    {
        get
        {
            return _state;
        }

        set
        {
            _state = value;
        }
    }

    public bool InPool
    {
        get
        {
            return _inPool;
        }

        set
        {
            _inPool = value;
        }
    }
    #endregion

    private void Awake()
    {
        _particleTrail.Stop();
        _particleTrail.Clear();
        State = MeteorState.Inactive;
        // Needs an object named Launcher with a Launcher component in the scene; it supplies the
        // draw order in CreateNew.
        _launcher = GameObject.Find("Launcher").GetComponent<Launcher>();
        _thisSpriteRenderer = _sprite.GetComponent<SpriteRenderer>();
        _highlightSpriteRenderer = _hilightSprite.GetComponent<SpriteRenderer>();
        _thisSpriteRenderer.material.SetFloat("_FlashAmount", 0.0f);
        _highlightSpriteRenderer.material.SetFloat("_FlashAmount", 0.0f);
        gameObject.tag = "Meteor";
        _parentCollisionObject = null;
        // Awake runs once per instance, so a pooled meteor that is reused is not subscribed a
        // second time.
        EventManager.instance._WorldExplodeEvent += Destroy;
        EventManager.instance._GameQuitEvent += DeleteMeteor;
    }
    private void OnEnable()
    {
        // A reused meteor may still carry the Meteor_Deflected tag from its last life, so the tag
        // is reset on every activation.
        gameObject.tag = "Meteor";        
        if (_particleTrail.IsAlive())
        {
            Debug.Log("Particles are alive");
            _particleTrail.Stop();
            _particleTrail.Clear();
        }
    }

    public void CreateNew(Vector3 _startPosition, Vector3 _targetPosition, GameObject _collisionParent = null, MeteorState _newState = MeteorState.Moving)
    {
        State = MeteorState.Active;
        // For the next 0.5 s, hits from the Meteor_Deflected and Meteor tags do not split this
        // meteor.
        StartCoroutine(Invincibility(0.5f));
        // GetDrawOrder must return at least two values: index 0 orders the main sprite, index 1
        // the highlight, and the trail draws one below the main sprite.
        var _sortingOrder = _launcher.GetDrawOrder();
        _thisSpriteRenderer.sortingOrder = _sortingOrder[0];       
        _highlightSpriteRenderer.sortingOrder = _sortingOrder[1];
        _particleTrail.GetComponent<Renderer>().sortingOrder = _sortingOrder[0] - 1;
        // Clears the flash that Destroy set to 1 the last time this pooled meteor blew up.
        _thisSpriteRenderer.material.SetFloat("_FlashAmount", 0.0f);
        _highlightSpriteRenderer.material.SetFloat("_FlashAmount", 0.0f);

        ParentCollisionObject = _collisionParent;

        State = _newState;
        MoveTo(_startPosition, _targetPosition);       
    }

    void MoveTo(Vector3 _startPosition, Vector3 _targetPosition)
    {
        transform.position = _startPosition;
        _targetPos = _targetPosition;
        _distance = 1f;
        _randomBaseSpeed = Random.Range(_minMoveSpeed, _maxMoveSpeed);
        _randomBaseRotation = Random.Range(_minBaseRotation, _maxBaseRotation);
        // The int overload of Random.Range excludes its upper bound and returns -1 or 0, so the
        // spin is reversed only on -1, about half the time.
        if (Random.Range(-1,1) < 0)
        {
            _randomBaseRotation *= -1;
        }
        _particleTrail.Play();
    }

    void Update()
    {
        if (State >= MeteorState.Moving && State <= MeteorState.Destroyed
            && _distance > 0.01f)
        {            
            // Distance is measured before this frame's step, so the stop test on the next frame
            // sees the distance from before the move.
            Vector3 directionVector = _targetPos - transform.position;
            _distance = directionVector.magnitude;
            _currentDirectionVector = directionVector / _distance;

            // Speed is _randomBaseSpeed times _speedScaler units per second. With the default
            // range of 0.2 to 1 and a scaler of 1, a meteor covers at most one unit each second.
            gameObject.transform.Translate(_currentDirectionVector * (_randomBaseSpeed * _speedScaler) * Time.deltaTime);
            _sprite.transform.Rotate(Vector3.back, _randomBaseRotation * Time.deltaTime);
            _hilightSprite.transform.Rotate(Vector3.back, (_randomBaseRotation / 2) * Time.deltaTime);
        }
        else if(State >= MeteorState.Moving && State <= MeteorState.Destroyed
            && _distance <= 0.01f)
        {
            // Reaching the target removes the meteor through DeleteMeteor, with no score, flash or
            // particles.
            DeleteMeteor();
        }
    }

    void OnTriggerEnter2D(Collider2D _col)
    {
        // Skips the object that made this meteor split, so the object that split it does not split
        // the two halves again.
        if (ParentCollisionObject != null)
        {
            if (ParentCollisionObject.GetInstanceID() == _col.gameObject.GetInstanceID())
            {
                return;
            }
        }

        // Destroyed lies outside this range, so a meteor that is already blowing up ignores
        // further hits.
        if (State >= MeteorState.Moving && State <= MeteorState.Deflected)
        {

            switch (_col.transform.tag)
      
            {
                // Any tag not listed here falls through to the strength case, so the meteor
                // splits.
                default:
                case "PowerUp_Strength":
                    State = MeteorState.Collided;
                    Split(_col.gameObject);
                    break;
                case "PowerUp_Telepathy":
                    State = MeteorState.Collided;
                    // Small meteors are skipped here because WaitBeforeDestroy scores them on
                    // every destroy. Medium and large meteors score only in this case.
                    if (_meteorType != MeteorType.Small)
                        SendScore();
                    Destroy();
                    break;
                case "PowerUp_ForceField":
                    State = MeteorState.Collided;
                    Deflect(_col);
                    break;
                case "Earth":
                    transform.DOShakePosition(0.25f, 0.05f, 10, 90, false).SetEase(Ease.InBack);
                    Destroy();
                    break;
                case "Alien":
                    Destroy();
                    break;
                // A deflected meteor splits this one unless this one was created less than 0.5 s
                // ago.
                case "Meteor_Deflected":
                    if (!_invincible)
                    {
                        State = MeteorState.Collided;
                        Split(_col.gameObject);
                    }
                    break;
                case "Meteor":
                    // When deflecting meteors, if they hit a normal meteor, meteor shoudl split
                    if (State == MeteorState.Deflected && !_invincible)
                    {
                        Split(_col.gameObject);
                    }
                    break;
            }
        }
    }

    void Deflect(Collider2D _col)
    {
        State = MeteorState.Deflected;

        // The new tag lets other meteors react to this one through their Meteor_Deflected and
        // Meteor cases.
        gameObject.tag = "Meteor_Deflected";

        Vector3 forceFieldPos = _col.transform.position;
        // Vector3.Reflect mirrors the incoming direction about the line to the force field's
        // centre, and the normal's sign does not change the result. Example: a meteor moving
        // (0,-1,0) with the field straight below comes out as (0,1,0).
        Vector3 directionAway = (forceFieldPos - transform.position).normalized;
        Vector3 newDirectionVector = Vector3.Reflect(_currentDirectionVector, directionAway);
        // The reflected vector has unit length, so scaling x and y by 4 and dropping z puts the
        // new target about 4 units away.
        newDirectionVector.Scale(new Vector3(4f, 4f, 0f));
        MoveTo(transform.position, transform.position + newDirectionVector);
        AudioManager.instance.PlaySingle(_deflectSFX, 1f);
        EventManager.instance.Deflect();
    }

    void Split(GameObject _collisionObj)
    {
        if (_meteorNextSizeDown != null)
        {
            // Each of the two children starts 0.07 to one side of this meteor and aims 1 unit to
            // that side of its target. Both are created in the Deflected state, with the colliding
            // object as the parent they ignore.
            for (int i = 0; i < 2; i++)
            {
                var _instance = ObjectPooler.instance.Fetch(_meteorNextSizeDown,new Vector3(), new Quaternion());
                // State is still Deflected here only when Split is reached from the Meteor case,
                // because the other callers set Collided first.
                if (State == MeteorState.Deflected)
                {
                    _instance.tag = "Meteor_Deflected";
                }
               
                if (i == 0)
                {
                    _instance.GetComponent<MeteorRef>().CreateNew(new Vector3(transform.position.x + 0.07f, transform.position.y, 0), new Vector3(_targetPos.x + 1f, _targetPos.y, 0), _collisionObj, MeteorState.Deflected);
                }
                else
                {
                    _instance.GetComponent<MeteorRef>().CreateNew(new Vector3(transform.position.x - 0.07f, transform.position.y, 0), new Vector3(_targetPos.x - 1f, _targetPos.y, 0), _collisionObj, MeteorState.Deflected);
                }

            }
            Destroy();
        }
        else if (_meteorNextSizeDown == null)
        {
            Destroy();
        }
    }

    private void Destroy()
    {
        // Only an active object goes on, so calls made after the meteor is back in the pool do
        // nothing.
        if (gameObject.activeSelf)
        {
            State = MeteorState.Destroyed;
            Flash();          
            EventManager.instance.Collision();
            AudioManager.instance.RandomizeSfx(0.7f, _meteorExplosionClips);
            _particleTrail.Stop();
            _particleTrail.Clear();
            // During the 0.05 s wait the meteor stays visible with the flash at 1. Update keeps
            // moving it, since Destroyed is within its range.
            StartCoroutine(WaitBeforeDestroy(0.05f));
        }       
    }

    IEnumerator WaitBeforeDestroy(float _time)
    {
        yield return new WaitForSeconds(_time);
        EventManager.instance.MeteorExplode();
        // CreateParticles checks State == Destroyed, so it must run before the next line sets
        // State to Inactive.
        CreateParticles();
        State = MeteorState.Inactive;
        if (_meteorType == MeteorType.Small)
        {
            // Every destroyed small meteor scores here, including ones hit by telepathy.
            SendScore();
        }
        ObjectPooler.instance.Discard(gameObject);
    }

    void SendScore()
    {
        if (_meteorType == MeteorType.Large)
        {
            EventManager.instance.Score("LargeMeteor");
        }
        else if (_meteorType == MeteorType.Medium)
        {
            EventManager.instance.Score("MediumMeteor");
        }
        else if (_meteorType == MeteorType.Small)
        {
            EventManager.instance.Score("SmallMeteor");
        }
    }

    /// <summary>
    /// Deletes meteore without sending score
    /// </summary>
    private void DeleteMeteor()
    {
        // Ends Inactive like a destroyed meteor but skips the flash, sound, particles, score and
        // the Collision and MeteorExplode events.
        State = MeteorState.Deleted;
        State = MeteorState.Inactive;
        _particleTrail.Pause();
        ObjectPooler.instance.Discard(gameObject);
    }

    private void Flash()
    {
        if (State == MeteorState.Destroyed)
        {
            _thisSpriteRenderer.material.SetFloat("_FlashAmount", 1.0f);
            _highlightSpriteRenderer.material.SetFloat("_FlashAmount", 1.0f);
        }
    }

    void CreateParticles()
    {
        if (State == MeteorState.Destroyed)
        {            
            switch (_meteorType)
            {
                case MeteorType.Large:
                    ObjectPooler.instance.Fetch("Large_Meteor_Particles", transform.position, new Quaternion());
                    ObjectPooler.instance.Fetch("Large_Explosion_Ring", transform.position, new Quaternion());
                    ObjectPooler.instance.Fetch("Explosion_Sparkles_Small", transform.position, new Quaternion());
                    break;
                case MeteorType.Medium:
                    ObjectPooler.instance.Fetch("Medium_Meteor_Particles", transform.position, new Quaternion());
                    ObjectPooler.instance.Fetch("Medium_Explosion_Ring", transform.position, new Quaternion());
                    ObjectPooler.instance.Fetch("Explosion_Sparkles_Small", transform.position, new Quaternion());
                    break;
                case MeteorType.Small:
                    ObjectPooler.instance.Fetch("Small_Meteor_Particles", transform.position, new Quaternion());
                    ObjectPooler.instance.Fetch("Small_Explosion_Ring", transform.position, new Quaternion());
                    ObjectPooler.instance.Fetch("Explosion_Sparkles_Small", transform.position, new Quaternion());
                    break;
            }            
        }
    }

    /// <summary>
    /// Each CreateNew starts a new window. Coroutines stop when the object is deactivated, so a
    /// window cut short leaves Invincible true until the next window ends.
    /// </summary>
    IEnumerator Invincibility(float _invincibilityLength)
    {
        Invincible = true;
        yield return new WaitForSeconds(_invincibilityLength);
        Invincible = false;
    }
}
