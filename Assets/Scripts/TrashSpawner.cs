/*
 * Spawns floating trash at this object's position after random intervals. Each spawn picks a
 * random prefab from _trashList. A pooled, disabled item with the same sprite is reused if one
 * exists, and only otherwise is a new one instantiated. The pool is static, so all spawners share
 * it, and destroyed entries are dropped while searching.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrashSpawner : MonoBehaviour {
    [Header("垃圾列表")]
    [SerializeField]
    private List<Trash> _trashList = new List<Trash>();

    [Header("漂浮速度")]
    [SerializeField]
    private float _floatSpeed = 1f;

    [SerializeField]
    private float _minSpawnInterval = 1f;

    [SerializeField]
    private float _maxSpawnInterval = 3f;

    private float _spawnInterval;

    private float _timer;

    /// <summary>
    /// Filled by Trash.Disabled and emptied as items are reused.
    /// </summary>
    private static List<Trash> _trashPoolList = new List<Trash>();

    private void Awake()
    {
        Init();
    }

    private void Init()
    {
        InitVariable();
    }

    private void InitVariable()
    {
        SetNewInterval();
    }

    private void Update()
    {
        SpawnTrashUpdate();
    }

    //Spawn垃圾
    private void SpawnTrashUpdate()
    {
        // The timer is compared before it is increased. When it fires, it resets to 0 and a new
        // interval is rolled.
        if (_timer >= _spawnInterval)
        {
            _timer = 0;
            SetNewInterval();
            SpawnTrash();
        }
        else
        {
            _timer += Time.deltaTime;
        }
    }

    //随机设置Spawn间隔时间
    private void SetNewInterval()
    {
        _spawnInterval = Random.Range(_minSpawnInterval, _maxSpawnInterval);
    }

    //Spawn垃圾
    private void SpawnTrash()
    {
        // The integer Random.Range excludes its upper bound, so any index is possible. _trashList
        // needs at least one entry.
        int index = Random.Range(0, _trashList.Count);
        Trash trash;
        trash = SelectFromTrashPool(_trashList[index]);
        if (trash)
        {
            trash.Enabled(transform.position);
        }
        else
        {
            trash = Instantiate<Trash>(_trashList[index], transform.position, Quaternion.identity);
        }
        // The float speed is applied to reused and new items alike. For a new item it replaces the
        // _initialSpeed set in its Awake.
        trash.InitTrash(_floatSpeed);
    }

    //将垃圾加入垃圾池
    public static void AddIntoTrashPool(Trash trash)
    {
        if (!_trashPoolList.Contains(trash))
            _trashPoolList.Add(trash);
        
    }

    //从垃圾池中获取某种垃圾
    private Trash SelectFromTrashPool(Trash target)
    {
        Trash result = null;
        for (int i = 0; i < _trashPoolList.Count; i++)
        {
            if (!_trashPoolList[i])
            {
                // Decrementing i keeps the item that shifted into this slot from being skipped.
                _trashPoolList.RemoveAt(i--);
                continue;
            }

            if (_trashPoolList[i].IsSame(target))
            {
                result = _trashPoolList[i];
                // The item leaves the pool on reuse and is added back when it disables itself
                // again.
                _trashPoolList.RemoveAt(i);
                break;
            }
        }

        return result;
    }
}
