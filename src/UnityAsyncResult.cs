/*
 * An IAsyncResult whose state is set from outside, carrying a delegate and its arguments;
 * CompletedSynchronously mirrors IsCompleted.
 */
using UnityEngine;
using System;
using System.Threading;

public class UnityAsyncResult : IAsyncResult
{
    public bool IsCompleted { get; set; }
    public WaitHandle AsyncWaitHandle { get; internal set; }
    public object AsyncState { get; set; }
    public bool CompletedSynchronously { get { return IsCompleted; } }

    public Delegate method;
    public object[] args;
}
