/*
 * Adds BeginInvoke and Invoke extensions on ISynchronizeInvoke that ignore the receiver and pass
 * the delegate and arguments to ThreadManager.Instance; BeginInvoke returns its IAsyncResult.
 */
using System;
using System.ComponentModel;

public static class ISynchronizeInvokeExtension
{
    public static IAsyncResult BeginInvoke(this ISynchronizeInvoke synchronizeInvoke,
                                       Delegate method, object[] args)
    {
        return ThreadManager.Instance.BeginInvoke(method, args);
    }

    public static void Invoke(this ISynchronizeInvoke synchronizeInvoke,
                                    Action method, object[] args)
    {
        ThreadManager.Instance.Invoke(method, args);
    }
}
