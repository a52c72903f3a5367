/*
 * Base MonoBehaviour whose virtual Refresh only logs a warning unless a subclass overrides it.
 */
using UnityEngine;

public class InterfaceController : MonoBehaviour
{
    public virtual void Refresh(){
        Debug.LogWarning("Refresh() Not implemented in super class");
    }
}
