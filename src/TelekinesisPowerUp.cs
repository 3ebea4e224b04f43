using UnityEngine;

public class TelekinesisPowerUp : PowerUpClass
{
    /// <summary>
    /// Front end of PowerUpClasses Released void this allows the object to start in the correct non touchable position 
    /// </summary>
    protected override void Released()
    {
        if(!_active)
        {
            base.Released();
            //Allows child scropt to activate the correct behaviour  with the right tag hearence not hard coding
            gameObject.tag = "PowerUp_Telekinesis";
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
            gameObject.tag = "PowerUp_Telekinesis";
        }
    }
}
