/*
 * Shows this object only while the toggle driving it is off.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleOffImage : MonoBehaviour
{
    public void OnValueChanged(bool isOn)
    {
        gameObject.SetActive(!isOn);
    }
}
