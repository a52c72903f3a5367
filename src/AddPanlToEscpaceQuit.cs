/*
 * Registers this object with EscpaceQuit so Escape runs its inspector-assigned event while the
 * object is active.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AddPanlToEscpaceQuit : MonoBehaviour
{
    [SerializeField] public Event ExecuteAction = new Event();
    [Serializable]
    public class Event : UnityEvent
    {
    }
    private void Start()
    {
        EscpaceQuit.Instace.Method_Panl.Add(this.gameObject);
    }
}
