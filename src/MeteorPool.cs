/*
 * Builds a fixed number of prefab copies once and lends them out and takes them back, with no
 * instantiating during play. Start fills a stack of inactive copies under a named group.
 * GetNewObject pops one, records it in a name-keyed dictionary and an in-use stack, and parents it
 * under an Active group made on first use. RecycleObject returns one object, and the game-ended
 * event returns all still listed as in use.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeteorPool : MonoBehaviour
{
    public string _objectPoolName = "Object Pool";
    public GameObject _objectPrefab;
    /// <summary>
    /// Copies are made only in Start, so once all of them are out, the Pop in GetNewObject throws
    /// InvalidOperationException.
    /// </summary>
    public int _objectPoolSize = 12;

    private GameObject _activeObjectPool;
    private GameObject _objectPoolGroup;

    private Stack<GameObject> _inUseObjects;
    private Stack<GameObject> _objectPool;

    private Dictionary<string, GameObject> _inUseObjectsDict;
    private void Awake()
    {
        _objectPool = new Stack<GameObject>();
        _inUseObjects = new Stack<GameObject>();

        _inUseObjectsDict = new Dictionary<string, GameObject>();
    }

    private void Start()
    {
        EventManager.instance._GameEndedEvent += RecycleObjects;
        GenerateObjectPool();
    }

    private void GenerateObjectPool()
    {
        _objectPoolGroup = new GameObject();
        _objectPoolGroup.name = _objectPoolName;

        for (int i = 0; i < _objectPoolSize; i++)
        {
            var obj = Instantiate(_objectPrefab, transform.position, Quaternion.identity) as GameObject;
            obj.SetActive(false);
            // Names Object0 to Object(n-1) key the in-use dictionary, whose Add throws on a
            // duplicate, so they must stay unique within one pool.
            obj.name = "Object" + i;
            _objectPool.Push(obj);
            obj.transform.SetParent(_objectPoolGroup.transform);
        }
    }

    public GameObject GetNewObject()
    {
        var _obj = _objectPool.Pop();

        if (_activeObjectPool)
        {
            _inUseObjectsDict.Add(_obj.name, _obj);
            _obj.transform.SetParent(_activeObjectPool.transform);
        }
        else
        {
            _activeObjectPool = new GameObject();
            _activeObjectPool.name = "Active" + _objectPoolName;
            _inUseObjectsDict.Add(_obj.name, _obj);
            _obj.transform.SetParent(_activeObjectPool.transform);
        }
        // The object is handed back still inactive, because this method never calls
        // SetActive(true).
        _inUseObjects.Push(_obj);
        return _obj;
    }

    public void RecycleObject(GameObject _recycle)
    {
        // An object that is not in the dictionary, such as one already recycled, is ignored, so a
        // second recycle of the same object does nothing.
        if (_inUseObjectsDict.ContainsKey(_recycle.name))
        {
            var _obj = _inUseObjectsDict[_recycle.name];
            _obj.transform.SetParent(_objectPoolGroup.transform);
            _obj.SetActive(false);
            _objectPool.Push(_obj);
            _inUseObjectsDict.Remove(_recycle.name);

            _obj = null;
        }
    }

    private void RecycleObjects()
    {
        var inUseObjNum = _inUseObjects.Count;

        // RecycleObject does not trim the in-use stack, so the stack can hold objects already
        // returned or reissued ones twice; entries missing from the dictionary are skipped. The
        // count is read once because Pop shrinks the stack inside the loop.
        for (int i = 0; i < inUseObjNum; i++)
        {
            var _obj = _inUseObjects.Pop();
            if (!_inUseObjectsDict.ContainsKey(_obj.name))
                continue;
            _obj.transform.SetParent(_objectPoolGroup.transform);
            _obj.SetActive(false);
            _objectPool.Push(_obj);
            _inUseObjectsDict.Remove(_obj.name);

            _obj = null;
        }
    }
}
