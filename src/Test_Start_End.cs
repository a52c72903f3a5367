/*
 * Shows bg when this component is enabled and hides it when disabled.
 */
using UnityEngine;

public class Test_Start_End : MonoBehaviour
{
    public GameObject bg;

    private void OnEnable()
    {
        bg.SetActive(true);
    }



    private void OnDisable()
    {
        bg.SetActive(false);
    }
}
