using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class TelepathyPowerUp : PowerUpClass
{
    /// <summary>
    /// Object to be instantianted that moves in the direction of the metoers
    /// </summary>
    public GameObject _explosionGameObject;

    /// <summary>
    /// Object to be instantianted that moves opposite to the direction of the metoers 
    /// </summary>
    public GameObject _rocketGameObject;

    public AudioClip _explosionSound;

    private GameObject _rocket;
    private GameObject _explosion;
    private Color _expCol;

    /// <summary>
    /// The range and speed the wave travels at 
    /// </summary>
    public float _rocketTime = 0.5f, _explosionRadius = 5f, _explosionSpeed = 0.5f;

    /// <summary>
    /// Front end of PowerUpClasses Released void this allows the object to start in the correct non touchable position 
    /// </summary>
    protected override void Released()
    {
        if(!_active)
        {
            base.Released();

            EventManager.instance._WorldExplodeEvent += Reset;
            StartCoroutine(ExplodeChain());
        }
    }

    /// <summary>
    /// Front end of PowerUpClasses Place Me void this allows the object to start in the placed position 
    /// </summary>
    protected override void PlaceMe(Vector3 _placedPos)
    {
        if(!_active)
        {
            base.PlaceMe(_placedPos);
            StartCoroutine(ExplodeChain());
        }
    }

    /// <summary>
    /// Explode chain will set up the explode wave and the rocket wave it will they grow and travle after a set amount of time
    /// </summary>
    IEnumerator ExplodeChain()
    {
        yield return new WaitForSeconds(_rocketTime);

        _rocket = ObjectPooler.instance.Fetch(_rocketGameObject, transform.position, new Quaternion());

        var _rocketTween = _rocket.transform.DOScale(new Vector3(3f, 3f, 3f), 0.8f).SetEase(Ease.OutCubic);

        yield return new WaitForSeconds(0.5f);

        _explosion = ObjectPooler.instance.Fetch(_explosionGameObject, transform.position, new Quaternion());
        var _explosionTween = _explosion.transform.DOScale(new Vector3(_explosionRadius, _explosionRadius, _explosionRadius), _explosionSpeed).SetEase(Ease.Linear);

        _expCol = _explosion.GetComponent<SpriteRenderer>().color;
        _explosion.GetComponent<SpriteRenderer>().color = new Color(0 / 255f, 255f / 255f, 255f / 255f, 170f / 255f);

        var _temp = _rocket.GetComponent<SpriteRenderer>().DOFade(0, 0.2f).SetEase(Ease.Linear);

        yield return _temp.WaitForCompletion();
        ObjectPooler.instance.Discard(_rocket);
        _explosion.GetComponent<CircleCollider2D>().enabled = true;
        SFX.instance.audio.PlayOneShot(_explosionSound);
        EventManager.instance.RocketExplode();
        yield return _explosionTween.WaitForCompletion();

        ObjectPooler.instance.Discard(_explosion);

        yield return null;
    }

    /// <summary>
    /// Used to clear any instantiated game objects in the right order during gameand play nd when the game is quit
    /// </summary>
    protected override void Reset()
    {
        StopAllCoroutines();

        if(_rocket != null)
        {
            ObjectPooler.instance.Discard(_rocket);
        }

        if(_explosion != null)
        {
            _explosion.GetComponent<SpriteRenderer>().color = _expCol;
            _explosion.GetComponent<CircleCollider2D>().enabled = true;
            ObjectPooler.instance.Discard(_explosion);
        }

        base.Reset();
    }
}
