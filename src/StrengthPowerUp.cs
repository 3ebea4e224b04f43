using UnityEngine;

public class StrengthPowerUp : PowerUpClass
{
    //Created object for the energy wave the strength charges up with, this is to replace the first object used that would children to the prefab
    public GameObject _fxObject;
    private Animator _fxAnimation;

    protected override void Awake()
    {
        base.Awake();

        _fxAnimation = _fxObject.GetComponent<Animator>();
        _fxAnimation.StopPlayback();
        _fxObject.SetActive(false);
    }

    /// <summary>
    /// Front end of PowerUpClasses Released void this allows the object to start in the correct non touchable position 
    /// </summary>
    protected override void Released()
    {
        if(!_active)
        {
            base.Released();
            //Allows child scropt to activate the correct behaviour  with the right tag hearence not hard coding
            gameObject.tag = "PowerUp_Strength";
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
            //Allows child scropt to activate the correct behaviour with the right tag hearence not hard coding
            gameObject.tag = "PowerUp_Strength";
        }
    }

    /// <summary>
    /// Overides OntriggerEnter2D that will trigger when a power up hits a colloder form OncollisonManager script
    /// This allows the propper tag to be changed and checked for during OnTriggerEnter2D method of metoer TrajectoryLine script 
    /// </summary>
    /// <param name="_col">Parametre to pass through the power up colloding with / hitting</param>
    protected override void OnTriggerEnter2D(Collider2D _col)
    {
        //Allws access to parent methoid as they are needed to have functionality aswell
        if(gameObject.tag != "Untagged")
        {
            if(_col.gameObject.tag == "Meteor" || _col.gameObject.tag == "Meteor_Deflected" || _col.gameObject.tag == "Meteor_Stopped")
            {
                if(_active)
                {
                    base.OnTriggerEnter2D(_col);
                    //sends message to call functinamlity of wave going up as power up hits the meteor
                    _fxObject.SetActive(true);
                    _fxAnimation.Play("Explode_FX_Anim");
                }
            }
        }
    }
}
