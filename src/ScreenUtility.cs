/*
 * Projects a world point to screen pixels and reports how many pixels one world unit spans at that
 * point's distance from the main camera.
 */
using UnityEngine;

public static class ScreenUtility
{
	public static Vector2 GetAttunatedScreenPoint(Vector3 worldPosition, out float attunation)
	{
		Vector3 screenPoint = Camera.main.WorldToScreenPoint(worldPosition);

		float distance = Vector3.Distance(worldPosition, Camera.main.transform.position);
		// Screen.height / (2·tan(fov/2)) is the focal length in pixels, and dividing by distance
		// gives pixels per unit; for example, a 60° field of view, a height of 1080 and a distance
		// of 10 give about 93.5.
		attunation = Screen.height / (Mathf.Tan(Camera.main.fieldOfView * 0.5f * Mathf.Deg2Rad) * 2f) / distance;

		return screenPoint;
	}
}
