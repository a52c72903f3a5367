/*
 * Records trigger contact, and marks completed once a physics step runs.
 */
using UnityEngine;

public class CollisionTester : MonoBehaviour
{
    public bool hasCollided;
    public bool completed;

    void OnTriggerStay()
    {
        hasCollided = true;
    }
    void FixedUpdate()
    {
        completed = true;
    }
}
