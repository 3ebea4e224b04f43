using System.Collections;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Base class for all power up scripts
/// </summary>
public class PowerUpClass : MonoBehaviour
{
    //Constant to set powerups lifetime timer should not change
    const float _defaultLifeTime = 2f;

    //Set the power type in the inspector!
    public PowerUp _powerType;

    /// <summary>
    /// Referenced by each power up to a centralised power up manager script 
    /// </summary>
    public PowerUpManager _powerUpManager;

    /// <summary>
    /// Has the power up been placed / released yet (true = placed / released) (false = inactive and active in next slot)
    /// </summary>
    public bool _active;

    /// <summary>
    /// used to check if a power up is spawned / in the current power up queue(spawned) than it was generated (false = generated)
    /// </summary>
    public bool _spawned;

    /// <summary>
    /// Has the power up been generated, used to check of power up can be activated (true = can be activated) (false = inactive forever)
    /// </summary>
    public bool _touchable; //does power up react to touch 

    /// <summary>
    /// Different sprites will be assigned during the power ups lifetime
    /// </summary>
    public Sprite _smallSprite, _mediumSprite, _largeSprite;

    /// <summary>
    /// Timer that the power up will last for when activated
    /// </summary>
    private float _timeBeforeDestruction = 0.5f;

    /// <summary>
    /// The running life timer, so that a meteor hit can restart it
    /// </summary>
    private Coroutine _lifeTimer;

    /// <summary>
    /// Used in Touching void to check if the power up has been touched by the user yet, if so the power up will move with the users finger
    /// </summary>
    private bool _touching; //check if the user is touching the power up

    //Used in Touching void to find the users Input / touch and Vector it to world cordinates
    private Vector2 _heading;
    private Vector3 _velocity;
    private Vector3 _finalVector;
    private float _drag;

    //Each power up will have spriotes set for small however some will be changed during lifetime so the script needs a referance to the spriet renderer
    private SpriteRenderer _spriteRenderer;

    /// <summary>
    /// Used instead of monobehaviours start void to get any needed references and set needed variables
    /// This is that when the power up is generated it needs to be knowm if it can be used then clicked( touchable ) or if its activated then the user can drag it by holding the screem (touching ) or if its placed ( active ) the user can select it with a single tap / click
    /// This functionality is needed as power ups can act in completley different ways e.g the telekinesis gives an upward tragectory while the strength turns the metoers so they travel back to wards the earth
    /// </summary>
    protected virtual void Awake()
    {
        //Since we will always need all power ups to check for collisions first we set them all down as untagged so they can not be found by the metoer TrajectoryLine script  this will then later on be updated 
        //to the pwoers corrisponding tag
        gameObject.tag = "Untagged";

        //Works in the same way as it does with GameObject.tag they will not be searched for collisions upon spawn these will only be called upon activation 
        gameObject.GetComponent<Collider2D>().enabled = false;

        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// used to set any final variables and any event manager events 
    /// </summary>
    private void Start()
    {
        EventManager.instance._WorldExplodeEvent += Reset;
        EventManager.instance._GameQuitEvent += Reset;
    }

    /// <summary>
    /// A front end for monobehafiors onEnable
    /// </summary>
    private void OnEnable()
    {
        transform.localScale = new Vector3(1f, 1f, 1f);
        _spriteRenderer.sprite = _smallSprite;
        _spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
        _active = false;
        _spawned = false;
        _touchable = false;
        _touching = false;
    }

    /// <summary>
    /// Is found and called by the gameobject in front of the queue
    /// This hows the power up that the user can touch tog et the story percpective 
    /// </summary>
    public void FrontOfQueue()
    {
        _touchable = true;
        _spriteRenderer.sprite = _mediumSprite;
        _spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
    }

    /// <summary>
    /// Once a power up is touchable it can be touched by a finger or mouse cursor
    /// The power up will remmain at a mdium sized state while in the queue but will become large and move with the users finger once touched
    /// </summary>
    private void Touching()
    {
        if(!_active && _touchable)
        {
            _touching = true;
            _spriteRenderer.sprite = _largeSprite;

            //adding this code only allows the power up to get very slightly larger otherwise it does not look in porportion on many devices
            if(Camera.main.aspect > 0.55f && Camera.main.aspect < 0.67f)
            {
                transform.localScale = new Vector3(1.35f, 1.35f, 1.35f);
            }

            if(_powerUpManager._tutorialActivated)
            {
                _powerUpManager._tutorialActivated = false;
                GameManager.instance.State = GameState.GameStart;
            }
        }
    }

    /// <summary>
    /// Is called when the user can place the power up
    /// This is when the power up is in a set state so the pplayer only has to click it once rather than have to hold the screem and drag to where it needs to be placed
    /// </summary>
    /// <param name="_placedPos"></param>
    protected virtual void PlaceMe(Vector3 _placedPos)
    {
        if(!_active)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            _touchable = false;
            _touching = false;
            _active = true;
            gameObject.GetComponent<Collider2D>().enabled = true;
            _powerUpManager.RemoveFromSlot();
            gameObject.transform.position = _placedPos;
            transform.DOScale(new Vector3(transform.localScale.x + 0.3f, transform.localScale.y + 0.3f, 0), 0.3f).SetEase(Ease.OutBounce);

            _lifeTimer = StartCoroutine(LifeTimer(_defaultLifeTime));
        }
    }

    /// <summary>
    /// called when the user has the power up in the touch state releasing the finger
    /// </summary>
    protected virtual void Released()
    {
        if(!_active && _touchable)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            _touchable = false;
            _touching = false;
            _active = true;
            gameObject.GetComponent<Collider2D>().enabled = true;
            _powerUpManager.RemoveFromSlot();
            _spriteRenderer.sprite = _smallSprite;
            transform.DOScale(new Vector3(transform.localScale.x + 0.3f, transform.localScale.y + 0.3f, 0), 0.3f).SetEase(Ease.OutBounce);

            _lifeTimer = StartCoroutine(LifeTimer(_defaultLifeTime));
        }
    }

    /// <summary>
    /// Timer is done this way as when a power up is touched this timer will be restarted allowing the user to get more time to use the power up correctly 
    /// </summary>
    IEnumerator LifeTimer(float _time)
    {
        yield return new WaitForSeconds(_time);

        var _temp = transform.DOScale(new Vector3(0f, 0f, 0f), 0.1f).SetEase(Ease.InBack);
        yield return _temp.WaitForCompletion();

        Reset();
    }

    /// <summary>
    /// Used to mimic a cursor to find the position of the power up being touched / moved
    /// </summary>
    private void Update()
    {
        if(_touching)
        {
            if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            {
                var myTouch = new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 0);
                gameObject.transform.position = new Vector2(Camera.main.ScreenToWorldPoint(myTouch).x, Camera.main.ScreenToWorldPoint(myTouch).y);
            }
            else if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsPlayer
                || Application.platform == RuntimePlatform.OSXPlayer)
            {
                var myTouch = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);
                gameObject.transform.position = new Vector2(Camera.main.ScreenToWorldPoint(myTouch).x, Camera.main.ScreenToWorldPoint(myTouch).y);
            }
        }

    }

    /// <summary>
    /// Called every child script during runtime this is when any needed functionality for the power up is checked and called 
    /// </summary>
    /// <param name="_col">when the power up hits the metoer or the metoer deflected / stopped the power ups behaviour is checked and called</param>
    protected virtual void OnTriggerEnter2D(Collider2D _col)
    {
        //check power ups tag if tag is untagged the power up hasnt been used yet
        if(gameObject.tag != "Untagged")
        {
            //If the collider is a metoer then the power ups behaviour will perform
            if(_col.gameObject.tag == "Meteor" || _col.gameObject.tag == "Meteor_Deflected" || _col.gameObject.tag == "Meteor_Stopped")
            {
                if(_active)
                {
                    StopCoroutine(_lifeTimer);
                    _lifeTimer = StartCoroutine(LifeTimer(0.3f));
                }
            }
        }
    }

    /// <summary>
    /// Called if all metores have been destroyed so we need to clean up any powerups in the queue
    /// </summary>
    protected virtual void Reset()
    {
        if(_spawned)
        {
            StartCoroutine(CleanUpAfter());
        }
    }

    /// <summary>
    /// Waits for power up deatcovation hten resets the needed variables and collider them sends the power up back into the powerUpPool
    /// </summary>
    IEnumerator CleanUpAfter()
    {
        StopCoroutine(LifeTimer(0));
        _active = false;
        gameObject.tag = "Untagged";
        gameObject.GetComponent<Collider2D>().enabled = false;
        _spawned = false;
        _spriteRenderer.sprite = _smallSprite;
        ObjectPooler.instance.Discard(gameObject);
        yield return null;
    }
}
