/*
 * Samples the managed heap size about once a second and triggers GarbageCollectedEvent through the
 * aggregator whenever the size falls below the previous sample. Update does nothing until Init
 * supplies the aggregator. A ManualGarbageCollectedEvent resets the baseline to the current size,
 * and OnDestroy unregisters that handler.
 */
using DalleMex.Common;
using UnityEngine;

public partial class GCMonitor : MonoBehaviour
{
    public void Init(DalleMex.Common.EventAggregator eventAggregator)
    {
        EventAggregator = eventAggregator;

        EventAggregator.Register<ManualGarbageCollectedEvent>(OnManualGarbageCollection, HandlerPriority.High);
    }

    private void OnDestroy()
    {
        if (EventAggregator != null)
        {
            EventAggregator.Unregister<ManualGarbageCollectedEvent>(OnManualGarbageCollection);
        }
    }

    void Start()
    {
        prevMemory = 0;
    }

    void Update()
    {
        if (EventAggregator == null)
        {
            return;
        }

        if (lastUpdate == 0 || Time.realtimeSinceStartup - lastUpdate > refreshFrequency)
        {
            lastUpdate = Time.realtimeSinceStartup;

            long freeMemory = GetTotalMemory();

            if (freeMemory < prevMemory)
            {
                EventAggregator.Trigger(typeof(GarbageCollectedEvent));
            }
            prevMemory = freeMemory;
        }
    }

    private long GetTotalMemory()
    {
        // Integer division by 1048576 gives whole megabytes, so small drops vanish. For example,
        // 5.9 MB falling to 5.1 MB reads as 5 both times and raises no event.
        return System.GC.GetTotalMemory(false) / 1048576;
    }

    public void OnManualGarbageCollection(ManualGarbageCollectedEvent evt)
    {
        prevMemory = GetTotalMemory();
    }

    private EventAggregator EventAggregator;

    private float lastUpdate;
    private float refreshFrequency = 1f;
    private long prevMemory;
}
