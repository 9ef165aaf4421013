/*
 * Forces managed garbage collection when the Mono heap is large and nearly full, and relays
 * low-memory warnings to subscribers. Awake always starts a 0.1 s unscaled timer, and each Tick
 * checks three conditions before calling GCCollect. GCCollect is static, can be called from
 * elsewhere, and resets the shared 8 s interval clock.
 */
using System;
using UnityEngine;
using UnityEngine.Profiling;

public class MemoryManager : Singleton<MemoryManager>
{
    private const float MIN_GC_INTERVAL = 8f;
    /// <summary>
    /// 30 * 1024 * 1024 = 31,457,280 bytes; below this heap size no automatic collection happens.
    /// </summary>
    private const int MIN_HEAP_SIZE = 30 * 1024 * 1024;
    private const int MIN_FREE_HEAP_SIZE = 2 * 1024 * 1024;

    //低内存警告Size
    private const int IOS_LOW_MEMORY_SIZE = 2048;
    private const int ANDROID_LOW_MEMORY_SIZE = 1024;

    private bool _enableOptimize = false;
    /// <summary>
    /// The getter returns true in every case, so Awake always starts the timer.
    /// </summary>
    public bool EnableOptimize
    {
        get
        {
           return true;
        }
    }

    public event Callback ReceivedMemoryWarningEvent;
    
    private TimerEvent _timer;
    protected override void Awake()
    {
        base.Awake();
        int systemMemorySize = SystemInfo.systemMemorySize;
        if (EnableOptimize)
        {
            setLibGCFreeSpaceDivisor(16);
            if (Global.LOG)
            {
                Debug.Log(string.Format("MemorySize: {0}, Enable memory optimize: setLibGCFreeSpaceDivisor: 16", systemMemorySize));
            }
            _timer = TimerEventMgr.Instance.Add(0, Tick, 0, 0.1f, TimeType.Unscaled);
        }
    }

    protected override void OnDestroy()
    {
        if (_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }
        base.OnDestroy();
    }

    /// <summary>
    /// Static and starting at 0, so the first automatic collection can happen once unscaled time
    /// passes 8 s.
    /// </summary>
    private static float _lastGCTime;
    private void Tick()
    {
        // Example: heap 40 MiB and used 39 MiB leaves 1 MiB free, under 2 MiB, so it collects if
        // more than 8 s have passed since the last GCCollect.
        if (Time.unscaledTime - _lastGCTime > MIN_GC_INTERVAL && GC_get_heap_size() > MIN_HEAP_SIZE && GC_get_free_bytes() < MIN_FREE_HEAP_SIZE)
        {
            GCCollect();
        }


    }

    /// <summary>
    /// Logs the warning and raises ReceivedMemoryWarningEvent; the message text is not used.
    /// </summary>
    public void ReceivedMemoryWarning(string message)
    {
        Debug.LogWarning("Memory Manager RECEIVED LOW MEMORY WARNING!");

        if (ReceivedMemoryWarningEvent != null)
        {
            ReceivedMemoryWarningEvent();
        }
    }

    public static bool isRelase = false;

    /// <summary>
    /// Runs a full collection on the calling thread. The before and after used sizes are in KiB and
    /// matter only for the DATA_LOG line.
    /// </summary>
    public static void GCCollect()
    {
        float realtimeSinceStartup = Time.realtimeSinceStartup;
        float monoUsedSize = Profiler.GetMonoUsedSizeLong()/1024f;
        System.GC.Collect();
        _lastGCTime = Time.unscaledTime;
        if (Global.DATA_LOG)
        {
            float tmpMonoUsedSize = Profiler.GetMonoUsedSizeLong() / 1024f;
            float monoHeapSize = Profiler.GetMonoHeapSizeLong() / 1024f;
            float totalAllocatedMemorySize = Profiler.GetTotalAllocatedMemoryLong() / 1024f;
            float totalReservedMemorySize = Profiler.GetTotalReservedMemoryLong() / 1024f;
            Debug.Log(string.Format("GCCollect: monoUsed: {0}, monoHeap: {1}, totalAllocate: {2}, totalReserved: {3}, released {4}, cost: {5}", tmpMonoUsedSize, monoHeapSize, totalAllocatedMemorySize, totalReservedMemorySize, monoUsedSize - tmpMonoUsedSize, Time.realtimeSinceStartup - realtimeSinceStartup));
        }


    }

    #region plugins


    /// <summary>
    /// The cast to uint keeps only the low 32 bits, which is exact for heaps under 4 GiB.
    /// </summary>
    private static uint GC_get_heap_size() { return (uint)Profiler.GetMonoHeapSizeLong(); }
    /// <summary>
    /// Free bytes are the heap size minus the used size, both read from the Profiler.
    /// </summary>
    private static uint GC_get_free_bytes() { return (uint)(Profiler.GetMonoHeapSizeLong() - Profiler.GetMonoUsedSizeLong()); }
    private static void setLibGCFreeSpaceDivisor(int divisor) { }


    #endregion


}
