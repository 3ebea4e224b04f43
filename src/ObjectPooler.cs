using System.Collections.Generic;
using UnityEngine;

public class ObjectPooler : MonoBehaviour
{
    /// <summary>
    /// Prefabs that can be fetched by their name
    /// </summary>
    public GameObject[] _pooledPrefabs;

    private Dictionary<GameObject, List<GameObject>> _pools = new Dictionary<GameObject, List<GameObject>>();

    private static ObjectPooler _instance;
    public static ObjectPooler instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ObjectPooler>();
            }

            return _instance;
        }
    }

    public GameObject Fetch(GameObject _prefab)
    {
        return Fetch(_prefab, _prefab.transform.position, Quaternion.identity);
    }

    public GameObject Fetch(string _name, Vector3 _position, Quaternion _rotation)
    {
        foreach (GameObject _prefab in _pooledPrefabs)
        {
            if (_prefab.name == _name)
            {
                return Fetch(_prefab, _position, _rotation);
            }
        }

        return null;
    }

    /// <summary>
    /// Hands back an inactive instance of the prefab, or a new one, placed and activated
    /// </summary>
    public GameObject Fetch(GameObject _prefab, Vector3 _position, Quaternion _rotation)
    {
        List<GameObject> _pool;
        if (!_pools.TryGetValue(_prefab, out _pool))
        {
            _pool = new List<GameObject>();
            _pools.Add(_prefab, _pool);
        }

        GameObject _object = _pool.Find(_pooled => _pooled != null && !_pooled.activeSelf);
        if (_object == null)
        {
            _object = Instantiate(_prefab, _position, _rotation) as GameObject;
            _pool.Add(_object);
        }

        _object.transform.position = _position;
        _object.SetActive(true);
        return _object;
    }

    /// <summary>
    /// Deactivates the object so that it can be fetched again
    /// </summary>
    public void Discard(GameObject _object)
    {
        _object.SetActive(false);
    }
}
