using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

/// <summary>
/// Runs delegates handed over from worker threads on the main thread, in the order they were
/// queued, during Update.
/// </summary>
public class ThreadManager : SingletonMono<ThreadManager>
{
    readonly object queueLock = new object();
    readonly Queue<UnityAsyncResult> queue = new Queue<UnityAsyncResult>();
    int mainThreadId;

    void Awake()
    {
        _instance = this;
        mainThreadId = Thread.CurrentThread.ManagedThreadId;
        // Worker callbacks can arrive in any scene, so the queue is kept across scene loads.
        DontDestroyOnLoad(this);
    }

    public void InvokeOnMainThread(Delegate method, params object[] args)
    {
        Enqueue(method, args);
    }

    public IAsyncResult BeginInvoke(Delegate method, object[] args)
    {
        return Enqueue(method, args);
    }

    /// <summary>
    /// Runs at once on the main thread; from another thread it waits until Update has run it.
    /// </summary>
    public object Invoke(Delegate method, object[] args)
    {
        if (Thread.CurrentThread.ManagedThreadId == mainThreadId)
        {
            return method.DynamicInvoke(args);
        }

        UnityAsyncResult result = Enqueue(method, args);
        result.AsyncWaitHandle.WaitOne();
        return result.AsyncState;
    }

    UnityAsyncResult Enqueue(Delegate method, object[] args)
    {
        var result = new UnityAsyncResult
        {
            method = method,
            args = args,
            AsyncWaitHandle = new ManualResetEvent(false)
        };
        lock (queueLock)
        {
            queue.Enqueue(result);
        }
        return result;
    }

    void Update()
    {
        while (true)
        {
            UnityAsyncResult call;
            lock (queueLock)
            {
                if (queue.Count == 0)
                {
                    return;
                }
                call = queue.Dequeue();
            }

            try
            {
                call.AsyncState = call.method.DynamicInvoke(call.args);
            }
            finally
            {
                // A waiting thread is released even when the call throws.
                call.IsCompleted = true;
                ((ManualResetEvent)call.AsyncWaitHandle).Set();
            }
        }
    }
}
