/*
 * Base for event-feed filters that hand matching events to a background worker. ProcessInMem,
 * called by the feed reader, runs a batch through the subclass's FilterAndCast, appends the
 * results to a concurrent queue and sets an auto-reset event. The worker that StartQueue launches
 * takes items one at a time and passes each to ProcessEF, then awaits the event when the queue is
 * empty. A subclass must call StartQueue first, because a stopped filter ignores incoming events.
 */
using System.Collections.Concurrent;
using System.Threading;
using Briraria.Delo96.Api.Entities;
using Briraria.Delo.Common;
using Briraria.Delo.Diagnostics;

namespace Briraria.Delo.Wapi;

public abstract class EvtFeedFilterWithQueue<T> : IEvtFeedFilter
{
    /// <summary>
    /// The reader's thread writes to this queue and the worker thread reads from it, so it has to
    /// be a concurrent collection.
    /// </summary>
    protected ConcurrentQueue<T> Queue = new();
    private Task? task;
    private EventWaitHandle? wh;
    private bool isStopped;

    public string TraceKey { get; protected set; }

    /// <summary>
    /// Типы объектов для фильтра
    /// </summary>
    public int[] ObjKinds { get; protected set; }

    public EVNT_QUEUE_KIND[] EventKinds { get; protected set; }

    public string[] Flags { get; protected set; }

    public string[] Docgroups { get; protected set; }

    protected EvtFeedFilterWithQueue()
    {
        ObjKinds = Array.Empty<int>();
        EventKinds = Array.Empty<EVNT_QUEUE_KIND>();
        Flags = Array.Empty<string>();
        Docgroups = Array.Empty<string>();
        TraceKey = GetType().Name;
        // A new filter starts stopped, so ProcessInMem ignores input until a subclass calls
        // StartQueue.
        isStopped = true;
    }

    protected void StartQueue()
    {
        // A repeated call while running returns here, so it does not start a second worker or
        // replace the wait handle.
        if (!isStopped)
            return;
        isStopped = false;
        wh = new AutoResetEvent(false);
        task = Task.Run(() => Do());
    }

    protected void StopQueue()
    {
        isStopped = true;
        wh?.Close();
    }

    /// <summary>
    /// The reader calls OnInit on any pass where this is true. OnError clears the flag, so the next
    /// working pass initializes the filter again.
    /// </summary>
    public bool NeedInitialization { get => !isInitted; }
    bool isInitted = false;

    public virtual void OnInit()
    {
        isInitted = true;
    }
    public virtual void OnError()
    {
        isInitted = false;
    }
    public virtual void OnPause()
    {
    }

    public void ProcessInMem(EVNT_FEED_Entity[] evntList)
    {
        if (isStopped)
            return;

        // Отфильтруем и преобразуем объект в тип репозитория
        var objList = FilterAndCast(evntList);

        if (objList.Count() == 0)
            return;

        foreach (var obj in objList)
            Queue.Enqueue(obj);

        // An auto-reset event stays signaled until a wait consumes it. A Set that arrives before
        // the worker starts waiting still wakes it.
        wh?.Set();
    }

    protected abstract T[] FilterAndCast(EVNT_FEED_Entity[] evntList);

    private async void Do()
    {
        while (!isStopped)
        {
            if (Queue.TryDequeue(out var o))
            {
                using (DeloTraceContext.Enter(operation: TraceKey))
                {
                    try
                    {
                        ProcessEF(o);
                    }
                    catch (Exception ex)
                    {
                        // The error is logged and the loop moves on to the next item, so one bad
                        // item does not end the worker.
                        AppTrace.Err("Во время обработки очереди фильтра {1} возникла ошибка:\r\n{0}", ex, TraceKey);
                    }
                }
            }
            else
                await WaitQueue();
        }
    }

    protected abstract void ProcessEF(T o);

    private async Task<bool> WaitQueue()
    {
        RegisteredWaitHandle? registeredHandle = null;
        try
        {
            var tcs = new TaskCompletionSource<bool>();

            // This turns the wait handle into an awaitable task without blocking a pool thread.
            // With an infinite timeout, timedOut is false, so the task completes with true once
            // the event is set.
            registeredHandle = ThreadPool.RegisterWaitForSingleObject(wh,
            (state, timedOut) =>
            {
                var tcs = (TaskCompletionSource<bool>)state!;
                tcs.TrySetResult(!timedOut);
            },
            tcs,
            Timeout.Infinite,
            executeOnlyOnce: true);

            return await tcs.Task;
        }
        finally
        {
            // Unregistering releases the registration whether the await completed normally or
            // threw.
            registeredHandle?.Unregister(null);
        }
    }
}
