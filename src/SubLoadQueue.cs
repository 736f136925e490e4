/*
 * Tracks bundles waiting to load and bundles already loaded, so each bundle name is queued at most
 * once. Enqueue and Dequeue keep the info, name and id queues in step. MarkAsCached records a
 * finished bundle, and CanQueued rejects a name or id that is waiting or cached. Init must run
 * before any other call.
 */
using System.Collections.Generic;

public class SubLoadQueue {

    private Queue<BundleInfoVO> loadingQueue;
    private List<BundleInfoVO> cachedQueue;
    private Queue<string> queuedNameList;
    private Queue<int> queuedIdList;
    private List<string> cachedNameList;
    private List<int> cachedIdList;

    /// <summary>
    /// Counts only waiting bundles, not cached ones.
    /// </summary>
    public int Count {
        get {
            return loadingQueue.Count;
        }
    }

    public void Init() {
        loadingQueue = new Queue<BundleInfoVO>();
        cachedQueue = new List<BundleInfoVO>();
        queuedNameList = new Queue<string>();
        queuedIdList = new Queue<int>();
        cachedNameList = new List<string>();
        cachedIdList = new List<int>();
    }

    public bool Enqueue(BundleInfoVO bundleInfoVO) {
        // Only the name is checked here; the id overload of CanQueued is separate.
        if (CanQueued(bundleInfoVO)) {
            loadingQueue.Enqueue(bundleInfoVO);
            queuedNameList.Enqueue(bundleInfoVO.bundleName);
            queuedIdList.Enqueue(bundleInfoVO.bundleId);
            return true;
        }
        else {
            return false;
        }
    }

    public BundleInfoVO Dequeue() {
        // Queue.Dequeue throws InvalidOperationException when empty, so callers check Count first.
        BundleInfoVO vo = loadingQueue.Dequeue();
        queuedNameList.Dequeue();
        queuedIdList.Dequeue();
        return vo;
    }

    public void MarkAsCached(BundleInfoVO bundleInfoVo) {
        // Duplicates are detected by name only.
        if (cachedNameList.Contains(bundleInfoVo.bundleName)) {
            return;
        }
        cachedQueue.Add(bundleInfoVo);
        cachedNameList.Add(bundleInfoVo.bundleName);
        cachedIdList.Add(bundleInfoVo.bundleId);
    }

    //判断是否可以加入队列
    public bool CanQueued(BundleInfoVO bundleInfoVo) {
        return CanQueued(bundleInfoVo.bundleName);
    }

    /// <summary>
    /// Once cached, a name is rejected for good, since nothing here removes cached entries.
    /// </summary>
    public bool CanQueued(string bundleName) {
        if (queuedNameList.Contains(bundleName)) {
            return false;
        }
        
        if (cachedNameList.Contains(bundleName)) {
            return false;
        }
        return true;
    }

    public bool CanQueued(int bundleId) {
        if (queuedIdList.Contains(bundleId)) {
            return false;
        }
        
        if (cachedIdList.Contains(bundleId)) {
            return false;
        }
        return true;
    }

}
