/*
 * Force-field power-up that plays a bounce effect when a meteor touches it. Awake hides the effect
 * object; Released and PlaceMe tag the object PowerUp_ForceField only while _active is false, and
 * MeteorRef deflects meteors off that tag instead of splitting them.
 */
using UnityEngine;

public class ForceFieldPowerUp : PowerUpClass
{
    public GameObject _fxObject;
    private Animator _fxAnimation;

    protected override void Awake()
    {
        base.Awake();
        _fxAnimation = _fxObject.GetComponent<Animator>();
        _fxAnimation.StopPlayback();
        _fxObject.SetActive(false);
    }

    protected override void Released()
    {
        if (!_active)
        {
            base.Released();
            gameObject.tag = "PowerUp_ForceField";
        }
    }

    protected override void PlaceMe(Vector3 _placedPos)
    {
        if (!_active)
        {
            base.PlaceMe(_placedPos);
            gameObject.tag = "PowerUp_ForceField";
        }
    }

    protected override void OnTriggerEnter2D(Collider2D _col)
    {
        // Untagged objects ignore triggers, and the effect plays only for the three meteor tags
        // while _active is set, after the base trigger handling has run.
        if (gameObject.tag != "Untagged")
        {
            if (_col.gameObject.tag == "Meteor" || _col.gameObject.tag == "Meteor_Deflected" || _col.gameObject.tag == "Meteor_Stopped")
            {
                if (_active)
                {
                    base.OnTriggerEnter2D(_col);
                    _fxObject.SetActive(true);
                    _fxAnimation.Play("Bounce_FX_Anim");
                }
            }
        }
    }
}
