/*
 * Exposes UI callbacks that pass slider and toggle values to a gradient shader's _Strength and
 * _Offset properties and to a light's intensity. Other callbacks show or hide the texture object,
 * the shader object and the light.
 */
using UnityEngine;

public class GredientUI : MonoBehaviour
{
    public GameObject textureGredient;
    public GameObject shaderGrediant;
    public Light light;

    public void SetStrength(float value)
    {
        // Renderer.material gives this renderer its own material instance, so other objects that
        // share the material are not affected.
        shaderGrediant.GetComponent<Renderer>().material.SetFloat("_Strength", value);
    }

    public void SetOffset(float value)
    {
        shaderGrediant.GetComponent<Renderer>().material.SetFloat("_Offset", value);
    }

    public void SetLightIntensity(float value)
    {
        light.intensity = value;
    }

    public void ToggleTexture(bool isOn)
    {
        textureGredient.SetActive(isOn);
    }

    public void ToggleShader(bool isOn)
    {
        shaderGrediant.SetActive(isOn);

    }

    public void ToggleLight(bool isOn)
    {
        // Deactivates the light's whole game object rather than disabling only the component.
        light.gameObject.SetActive(isOn);
    }
}
