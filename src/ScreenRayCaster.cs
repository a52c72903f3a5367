/*
 * Casts from the main camera through a screen point. When nothing is hit, the returned hit keeps
 * its default values.
 */
using UnityEngine;

public class ScreenRayCaster
{
    public static RaycastInfo Cast(Vector2 screenPoint)
    {
        Ray ray = Camera.main.ScreenPointToRay(screenPoint);
        RaycastHit hit;
        Physics.Raycast(ray, out hit);
        return new RaycastInfo() { hit = hit, ray = ray };
    }
}
