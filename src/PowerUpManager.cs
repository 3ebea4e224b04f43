using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public enum PowerUp
{
    Strength,
    Telekinesis,
    ForceField,
    Telepathy
}

//The power up manager will handle power up queue movement, power generation and randomisation
//It also has reference to power up gameobjects to be easy to assign to the inspector 
public class PowerUpManager : MonoBehaviour
{
    /// <summary>
    /// Array of transrorms that powers are assigned to as the move up the queue
    /// 0 is Spawn point 1 - 4 are used as actual places the powerups will be move to
    /// </summary>
    public Transform[] _powerQueuePositions;

    /// <summary>
    /// Power up gameObjects these will be assigned in the inspector all gameobjects are enabled at runtime
    /// </summary>
    [Header("PowerUp GameObjects")]
    public GameObject _strengthGameObject;
    public GameObject _telekenisishGameObject;
    public GameObject _forceFieldGameObject;
    public GameObject _telepathyGameObject;

    /// <summary>
    /// Used to hold the script in the running state for tutorial purposes
    /// </summary>
    public bool _tutorialActivated;

    /// <summary>
    /// Collection of powerups used to check each powerup created and set up and order randomly
    /// </summary>
    private List<PowerUp> _powerUpList;

    /// <summary>
    /// Where the gameobjects will be moved to within the manager will be a private struct
    /// </summary>
    private List<PowerUpSlot> _powerUpSlots;

    /// <summary>
    /// Used to check amount of powerups created we want them mixed up when power available non
    /// </summary>
    private int _powerUpsGenerated;

    /// <summary>
    /// Percent chance to have a certain power up
    /// </summary>
    [Header("PowerUp Occurance Percent 0 - 1")]
    public float _strengthPercentChance = 0.3f;
    public float _telekinesisPercentChance = 0.3f;
    public float _forceFieldPercentChance = 0.3f;
    public float _telepathyPercentChance = 0.1f;

    /// <summary>
    /// Used during a basic calculation for power up spawning
    /// </summary>
    [Header("PowerUp Misc Settings")]
    public int _powerUpListLength = 20;

    private void Awake()
    {
        _powerUpList = new List<PowerUp>();
        _powerUpSlots = new List<PowerUpSlot>();
    }

    // Use this for initialization
    private void Start()
    {
        EventManager.instance._WorldExplodeEvent += Deactivate;
        EventManager.instance._GameQuitEvent += Deactivate;
        EventManager.instance._TutorialStartedEvent += ActivatePowerUpManager;
        SetupPowerUpManager();
    }

    /// <summary>
    /// Sets up power up list and slot list
    /// </summary>
    private void SetupPowerUpManager()
    {
        _powerUpList = GeneratePowerUpList();
        _powerUpSlots = SetupPowerUpSlots();
    }

    /// <summary>
    /// Uses percents to create a shuffled list of power up types so we can
    /// track our power ups in the que
    /// </summary>
    private List<PowerUp> GeneratePowerUpList()
    {
        List<PowerUp> _myPowerUps = new List<PowerUp>();

        for(int i = 0; i < _strengthPercentChance * _powerUpListLength; i++)
        {
            _myPowerUps.Add(PowerUp.Strength);
        }

        for(int i = 0; i < _telekinesisPercentChance * _powerUpListLength; i++)
        {
            _myPowerUps.Add(PowerUp.Telekinesis);
        }

        for(int i = 0; i < _forceFieldPercentChance * _powerUpListLength; i++)
        {
            _myPowerUps.Add(PowerUp.ForceField);
        }

        for(int i = 0; i < _telepathyPercentChance * _powerUpListLength; i++)
        {
            _myPowerUps.Add(PowerUp.Telepathy);
        }

        _myPowerUps = ShuffleList(_myPowerUps);

        return _myPowerUps;
    }

    private List<PowerUp> ShuffleList(List<PowerUp> list)
    {
        int n = list.Count;
        while(n > 1)
        {
            n--;
            int k = Random.Range(0, n + 1);
            PowerUp temp = list[k];
            list[k] = list[n];
            list[n] = temp;
        }

        return list;
    }

    /// <summary>
    /// Sets up power up slots will only loop thorught the right ammount of Pistions the QueuePosition = Spawn positon
    /// </summary>
    private List<PowerUpSlot> SetupPowerUpSlots()
    {
        List<PowerUpSlot> _myPowerUpSlots = new List<PowerUpSlot>();

        for(int i = 1; i < _powerQueuePositions.Length; i++)
        {
            var _slot = new PowerUpSlot
            {
                _slotPosition = _powerQueuePositions[i].position,
                _slotNumber = i,
                _occupied = false,
                _powerUpObject = null
            };

            _myPowerUpSlots.Add(_slot);
        }

        return _myPowerUpSlots;
    }

    private void ActivatePowerUpManager()
    {
        _tutorialActivated = true;
        UpdateSlots();
    }

    /// <summary>
    /// Used to reset game back to a standard state power ups will be reinstantiated if needed
    /// </summary>
    private void Deactivate()
    {
        Reset();
    }

    /// <summary>
    /// Update Coroutine Call
    /// </summary>
    private void UpdateSlots()
    {
        StartCoroutine(UpdateLoop());
    }

    /// <summary>
    /// Follows whats needed in a que movement feature stimalar to DRY 
    /// </summary>
    IEnumerator UpdateLoop()
    {
        while(!_powerUpSlots[_powerUpSlots.Count - 1]._occupied)
        {
            for(int i = _powerUpSlots.Count - 1; i >= 0; i--)
            {
                if(!_powerUpSlots[i]._occupied)
                {
                    if(i == 0)
                    {
                        var _newStruct = _powerUpSlots[i];
                        _newStruct._powerUpObject = GetNextPowerUp();
                        _newStruct._occupied = true;
                        _newStruct._powerUpObject.transform.position = _powerQueuePositions[0].position;
                        _newStruct._powerUpObject.transform.DOMove(_newStruct._slotPosition, 0.4f, false).SetEase(Ease.OutBounce);
                        _newStruct._powerUpObject.GetComponent<PowerUpClass>()._spawned = true;
                        _powerUpSlots[i] = _newStruct;
                    }
                    else if(_powerUpSlots[i - 1]._occupied == true)
                    {
                        var _currentStruct = _powerUpSlots[i];
                        var _supportStruct = _powerUpSlots[i - 1];

                        _currentStruct._powerUpObject = _supportStruct._powerUpObject;
                        _currentStruct._powerUpObject.transform.DOMove(_currentStruct._slotPosition, 0.4f, false).SetEase(Ease.OutBounce);
                        _currentStruct._occupied = true;

                        if(i == _powerUpSlots.Count - 1)
                        {
                            _currentStruct._powerUpObject.GetComponent<PowerUpClass>().FrontOfQueue();
                        }

                        yield return new WaitForSeconds(0.1f);

                        _supportStruct._powerUpObject = null;
                        _supportStruct._occupied = false;

                        _powerUpSlots[i] = _currentStruct;
                        _powerUpSlots[i - 1] = _supportStruct;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gets the next power up as a gameObject then returns it to the update loop for placement
    /// </summary>
    private GameObject GetNextPowerUp()
    {
        //Get power up and move it back to the end to stay circular
        PowerUp _myPowerUp = _powerUpList[0];
        _powerUpList.RemoveAt(0);
        _powerUpList.Add(_myPowerUp);


        GameObject _myPowerUpObject = null;
        switch(_myPowerUp)
        {
            case PowerUp.Strength:
                _myPowerUpObject = ObjectPooler.instance.Fetch(_strengthGameObject, new Vector3(), new Quaternion());
                break;
            case PowerUp.Telekinesis:
                _myPowerUpObject = ObjectPooler.instance.Fetch(_telekenisishGameObject, new Vector3(), new Quaternion());
                break;
            case PowerUp.ForceField:
                _myPowerUpObject = ObjectPooler.instance.Fetch(_forceFieldGameObject, new Vector3(), new Quaternion());
                break;
            case PowerUp.Telepathy:
                _myPowerUpObject = ObjectPooler.instance.Fetch(_telepathyGameObject, new Vector3(), new Quaternion());
                break;
        }

        _powerUpsGenerated++;

        if(_powerUpsGenerated > _powerUpList.Count - 1)
        {
            _powerUpList = ShuffleList(_powerUpList);
            _powerUpsGenerated = 0;
        }

        _myPowerUpObject.SetActive(true);
        return _myPowerUpObject;
    }

    /// <summary>
    /// place the power up upon use and update its behaviour to enabled 
    /// </summary>
    /// <param name="_pos">takes in placed position from the power up its self</param>
    public void PlacePowerUp(Vector3 _pos)
    {
        if(_powerUpSlots[_powerUpSlots.Count - 1]._occupied)
        {
            //Sets positions of power up to placed
            var _powerUpObject = _powerUpSlots[_powerUpSlots.Count - 1]._powerUpObject;
            _powerUpObject.SendMessage("PlaceMe", _pos);
        }
    }

    /// <summary>
    /// Returns the power up at the front of the queue, or null if the front slot is empty
    /// </summary>
    public GameObject SelectPowerUp()
    {
        if(_powerUpSlots[_powerUpSlots.Count - 1]._occupied)
        {
            return _powerUpSlots[_powerUpSlots.Count - 1]._powerUpObject;
        }

        return null;
    }

    /// <summary>
    /// Removes power up from power up queue and updates the queue 
    /// </summary>
    public void RemoveFromSlot()
    {
        var newStruct = _powerUpSlots[_powerUpSlots.Count - 1];
        newStruct._occupied = false;
        newStruct._powerUpObject = null;

        _powerUpSlots[_powerUpSlots.Count - 1] = newStruct;
        UpdateSlots();
    }

    /// <summary>
    /// Used each time the game starts and curing game playing to reset power ups not back into power ups nor caused
    /// </summary>
    private void Reset()
    {
        StopAllCoroutines();
        _powerUpList.Clear();
        _powerUpSlots.Clear();
        SetupPowerUpManager();
    }

    /// <summary>
    /// The structure used to move gameObjecet around the that the children scripts can have functionality 
    /// </summary>
    private struct PowerUpSlot
    {
        public Vector3 _slotPosition;
        public int _slotNumber;
        public bool _occupied;
        public GameObject _powerUpObject;
    }
}
