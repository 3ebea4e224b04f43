/*
 * Spawns meteors on a timer, drawing sizes from a shuffled list built in the inspector's
 * proportions and cycling through three launch sites, each meteor aimed at the aim transform. Game
 * start starts the loop, world explosion and quit stop it, and level increases shorten the
 * interval down to a floor. GetDrawOrder hands out pairs of sorting orders to meteors.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum MeteorType
{
    Small,
    Medium,
    Large
}

public class Launcher : MonoBehaviour {

    [Header("Meteor Pools")]
    public GameObject _smallMeteor;
    public GameObject _mediumMeteor;
    public GameObject _largeMeteor;

    [Header("Launcher Sites 1 - 3")]
    public Transform _site1;
    public Transform _site2;
    public Transform _site3;

    [Header("Aiming Transform")]
    public Transform _aim;

    [Header("Meteor Spawn Timing")]
    public float _timeBetweenSpawn = 3f;
    public float _reduceTimeAmountOnLevelIncrease = 0.1f;
    public float _smallestTimeAllowed = 0.5f;

    [Header("Percentage Chance of Meteor Type (0 - 1)")]
    public float _smallPercentChance = 0.4f;
    public float _mediumPercentChance = 0.4f;
    public float _largePercentChance = 0.2f;

    /// <summary>
    /// Sets how many entries the size list has and how many launches happen between reshuffles.
    /// </summary>
    public int _meteorListLength = 20;

    private List<MeteorType> _meteorList;
    private Queue<Vector3> _siteList;

    /// <summary>
    /// Advances by two per GetDrawOrder call and wraps to 0.
    /// </summary>
    private int _drawOrder = 0;

    private GameObject _lastLaunched;

    /// <summary>
    /// Saved from the inspector value in Start so Activate can undo level-based reductions.
    /// </summary>
    private float _spawnTimeDefault;

    private void Awake()
    {
        _meteorList = new List<MeteorType>();
        _siteList = new Queue<Vector3>();
    }

    // Use this for initialization
    void Start ()
    {
        EventManager.instance._GameStartedEvent += Activate;
        EventManager.instance._WorldExplodeEvent += Deactivate;
        EventManager.instance._GameQuitEvent += Deactivate;

        EventManager.instance._LevelIncreaseEvent += ReduceSpawnTime;

        _spawnTimeDefault = _timeBetweenSpawn;

        SetupLauncher();
	}

    private void SetupLauncher()
    {
        _meteorList = GenerateMeteorList();

        // The queue holds the sites' positions as they are in Start; later movement of the site
        // transforms is not picked up.
        _siteList.Enqueue(_site1.position);
        _siteList.Enqueue(_site2.position);
        _siteList.Enqueue(_site3.position);
    }

    private List<MeteorType> GenerateMeteorList()
    {
        List<MeteorType> _randomList = new List<MeteorType>();

        // Each loop runs while i is below chance times length, so a fractional product rounds up,
        // e.g. 0.25 * 10 = 2.5 adds 3 entries; with the defaults 0.4, 0.4, 0.2 and 20 this gives
        // 8, 8 and 4. The total equals _meteorListLength only when the products are whole and the
        // chances sum to 1.
        for (int i = 0; i < _smallPercentChance * _meteorListLength; i++)
        {
            _randomList.Add(MeteorType.Small);
        }

        for (int i = 0; i < _mediumPercentChance * _meteorListLength; i++)
        {
            _randomList.Add(MeteorType.Medium);
        }

        for (int i = 0; i < _largePercentChance * _meteorListLength; i++)
        {
            _randomList.Add(MeteorType.Large);
        }

        _randomList = ShuffleList(_randomList);

        return _randomList;
    }

    /// <summary>
    /// Fisher–Yates shuffle done in place: each position from the end swaps with a random index at
    /// or below it; the same list is returned.
    /// </summary>
    private List<MeteorType> ShuffleList(List<MeteorType> list)
    {
        int n = list.Count;
        while (n > 1)
        {
            n--;
            // Random.Range with int arguments excludes the maximum, so k lies in 0..n.
            int k = Random.Range(0, (n + 1));
            MeteorType value = list[k];
            list[k] = list[n];
            list[n] = value;
        }

        return list;
    }

    private void ReduceSpawnTime()
    {
        // Each level removes the step but clamps at the minimum, e.g. 3, 2.9, 2.8 and so on until
        // it reaches 0.5.
        if (_timeBetweenSpawn >= _smallestTimeAllowed)
            _timeBetweenSpawn = Mathf.Max(_timeBetweenSpawn - _reduceTimeAmountOnLevelIncrease, _smallestTimeAllowed);
    }

    #region Loop

    public void Activate ()
    {
        _timeBetweenSpawn = _spawnTimeDefault;

        // Started by name so that Deactivate can stop it by the same name.
        StartCoroutine("LaunchLoop");
    }

    public void Deactivate ()
    {
        StopCoroutine("LaunchLoop");
    }

    private IEnumerator LaunchLoop()
    {
        int _loops = 0;

        while (true)
        {
            // Takes the first size and appends it to the end, so the list rotates and keeps its
            // length.
            MeteorType _newMeteor = _meteorList[0];

            _meteorList.RemoveAt(0);

            LaunchMeteor(_newMeteor);

            _meteorList.Insert(_meteorList.Count, _newMeteor);

            _loops += 1;

            // The interval is read fresh on every pass, so a level increase changes the very next
            // wait.
            yield return new WaitForSeconds(_timeBetweenSpawn);

            // After as many launches as _meteorListLength the whole list is reshuffled to give a
            // new order.
            if (_loops >= _meteorListLength)
            {
                _meteorList = ShuffleList(_meteorList);
                _loops = 0;
            }
        }
    }

    #endregion

    #region Functionality

    private void LaunchMeteor(MeteorType _type)
    {
        GameObject _temp = null;

        // Dequeuing and re-enqueuing the same site cycles launches through site 1, 2, 3 and back.
        Vector3 _site = _siteList.Dequeue();

        switch (_type)
        {
            case MeteorType.Small :
                // Each size fetches its own pooled prefab; the fetched object must carry a
                // MeteorRef component.
                _temp = ObjectPooler.instance.Fetch(_smallMeteor);
                break;

            case MeteorType.Medium:
                _temp = ObjectPooler.instance.Fetch(_mediumMeteor);
                break;

            case MeteorType.Large:
                _temp = ObjectPooler.instance.Fetch(_largeMeteor);
                break;
        }

        _temp.GetComponent<MeteorRef>().CreateNew(_site, _aim.position, null, MeteorRef.MeteorState.Moving);

        _siteList.Enqueue(_site);
    }

    public int[] GetDrawOrder()
    {
        // Returns two consecutive values, one for each sprite, e.g. [0, 1] then [2, 3]; after [98,
        // 99] the counter reaches 100 and resets to 0.
        int[] _returnArray = new int[2];

        _returnArray[0] = _drawOrder++;
        _returnArray[1] = _drawOrder++;

        if (_drawOrder >= 100)
            _drawOrder = 0;

        return _returnArray;
    }

    #endregion
}
