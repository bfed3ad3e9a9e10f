/*
 * Reuses GameObjects by keeping inactive instances in a queue per object name. GetObject dequeues
 * and repositions one, or instantiates a clone when the queue is empty; PutObject deactivates and
 * enqueues, destroying instead once the queue holds MaxCount; Preload fills a queue ahead of time.
 * Clones are renamed to the prefab's name so they return to the same queue. Awake sets the static
 * instance and creates the dictionary, so no call may come before it runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 对象池脚本,即挂载该脚本
/// </summary>
public class ObjectPool : MonoBehaviour {
    //ObjectPool的单例对象
    public static ObjectPool instance;
    //缓冲池,键为Prefab对象的名称
    private Dictionary<string, Queue<GameObject>> pool;
    //池容量最大值
    private int maxCount = int.MaxValue;
    public int MaxCount
    {
        get
        {
            return maxCount;
        }
        set
        {
            // Values below 0 clamp to 0, which makes PutObject destroy every object it gets.
            maxCount = Mathf.Clamp(value, 0, int.MaxValue);
        }
    }

    void Awake ()
    {
        instance = this;
        pool = new Dictionary<string, Queue<GameObject>>();
    }

    /// <summary>
    /// 获取对象池中的一个对象
    /// </summary>
    public GameObject GetObject (GameObject go, Vector3 position, Quaternion rotation, Transform parent, Space space = Space.World)
    {
        if (!pool.ContainsKey(go.name))
        {
            pool.Add(go.name, new Queue<GameObject>());
        }
    
        //如果对象池中没有有效对象
        if (pool[go.name].Count == 0)
        {
            // A fresh clone always takes position in world space, whatever space says.
            GameObject clone = Instantiate(go, position, rotation, parent);
            clone.name = go.name;
            return clone;
        }
        
        //将返回的对象
        GameObject goInPool = pool[go.name].Dequeue();
        goInPool.SetActive(true);
        if (space == Space.World)
            goInPool.transform.position = position;
        else
            goInPool.transform.localPosition = position;
        // Rotation is always set in world space.
        goInPool.transform.rotation = rotation;
        return goInPool;
    }

    /// <summary>
    /// 回收对象入池
    /// </summary>
    public void PutObject (GameObject go, float t)
    {
        // The queue must already exist, through GetObject or Preload, or this lookup throws; t
        // only delays destruction, while a pooled object is deactivated at once.
        if (pool[go.name].Count >= MaxCount)
        {
            Destroy(go, t);
            return;
        }
        //隐藏"入池"对象
        go.SetActive(false);
        //将"入池"对象放入缓冲池
        pool[go.name].Enqueue(go);
    }

    /// <summary>
    /// 预加载
    /// </summary>
    public void Preload (GameObject go, int number, Transform parent)
    {
        //如果池中不包含该对象的键
        if (!pool.ContainsKey(go.name))
        {
            pool.Add(go.name, new Queue<GameObject>());
        }
        //预先实例化number个供对象池使用的游戏对象
        for (int i = 0; i < number; i++)
        {
            // Preloading ignores MaxCount, so a queue can start above the limit.
            GameObject newGameObejct = Instantiate(go, parent);
            newGameObejct.name = go.name;
            newGameObejct.SetActive(false);
            pool[go.name].Enqueue(newGameObejct);
        }
    }

}
