/*
 * Keeps Unity objects in per-key FIFO queues for reuse. Save enqueues under a key, Get dequeues
 * the oldest or returns null, and both create the key's queue on first use. Dispose destroys every
 * pooled object and empties the dictionary.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObjectCachePool
{
    /// <summary>
    /// Created on first access through Instance and then shared.
    /// </summary>
    private static ObjectCachePool _instance;
    /// <summary>
    /// 暂存对象池
    /// </summary>
    Dictionary<string, Queue<Object>> cacheDic;

    public ObjectCachePool()
    {
        cacheDic = new Dictionary<string, Queue<Object>>();
    }

    public static ObjectCachePool Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ObjectCachePool();
            }
            return _instance;
        }
    }

    /// <summary>
    /// 对象池工厂
    /// </summary>
    Queue<Object> GetPoolByKey(string key)
    {
        Queue<Object> queuePool = null;
        if (cacheDic.ContainsKey(key))
            queuePool = cacheDic[key];
        // Covers both an absent key and a key mapped to null, so Get and Save always receive a
        // queue.
        if (queuePool == null)
        {
            queuePool = new Queue<Object>();
            cacheDic[key] = queuePool;
        }
        return queuePool;
    }

    public Object Get(string key)
    {
        Queue<Object> queuePool = GetPoolByKey(key);

        if (queuePool.Count > 0)
        {
            return queuePool.Dequeue();
        }
        // An empty queue or new key yields null rather than an exception.
        return null;
    }

    public void Save(string key, Object obj)
    {
        Queue<Object> queuePool = GetPoolByKey(key);
        queuePool.Enqueue(obj);
    }

    public void Dispose()
    {
        foreach(KeyValuePair<string, Queue<Object>> pair in cacheDic)
        {
            Queue<Object> queuePool = pair.Value;
            while(queuePool.Count > 0)
            {
                Object obj = queuePool.Dequeue();
                UnityEngine.Object.Destroy(obj);
            }
            queuePool.Clear();

        }
        // Drops the queues too, so later Get or Save calls start with fresh empty ones.
        cacheDic.Clear();
    }

}
