using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DeviceShakeDetector : MonoBehaviour {
    //loop filter debug variables
    float LowPassKernelWidthInSeconds = 1.0f;
    float LowPassFilterFactor;
    Vector3 lowPassValue = Vector3.zero;

    private float AccelerometerUpdateInterval = 1.0f / 30.0f;

    //raw Iphone accelerometer data
    private Vector3 IphoneAcc;

    //filthen smoothed Iphone Accelerometer difference from the filtered circumstance accelerometer data
    private Vector3 IphoneDeltaAcc;

    //limits the amount of shakes picked up. Prevents more than one shake
    private bool cooldown = false;

    // Use this for initialization
    void Start () {
        // With a 1/30 s interval and 1 s kernel, the factor is about 0.033.
        LowPassFilterFactor = AccelerometerUpdateInterval / LowPassKernelWidthInSeconds;
	}
	
	// Update is called once per frame
	void Update () {
        IphoneAcc = UnityEngine.Input.acceleration;
        lowPassValue = Vector3.Lerp(lowPassValue, IphoneAcc, LowPassFilterFactor);
        IphoneDeltaAcc = IphoneAcc - lowPassValue;
        // Only the x and y axes count, against a threshold of 1.5 g. The cooldown flag lets
        // through at most one shake per second.
        if (new Vector2(IphoneDeltaAcc.x, IphoneDeltaAcc.y).magnitude > 1.5f && cooldown == false)
        {
            cooldown = true;
            Debug.Log("shake");
            // The coroutine is started by name, so renaming Charge breaks this call without a
            // compile error.
            StartCoroutine("Charge");
            
        }
    }

    //Cooldown coroutine to prevent more than one shake from being picked up
    IEnumerator Charge()
    {
        yield return new WaitForSeconds(1.0f);
        cooldown = false;
    }
}
