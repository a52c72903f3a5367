using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// All state is static, so toggles are shared across the whole app.
/// </summary>
public class MaterialToggler
{
	// The keys are the GameObject that is toggled
	private static List<GameObject> toggledGameObjects = new List<GameObject>();

	// The keys are the Renderer's GameObject
	// This means that toggling a go will add a new key to objectMaterials
	private static Dictionary<GameObject, Material[]> objectMaterials = new Dictionary<GameObject, Material[]>();

	/// <summary>
	/// Switched the material of go and its children to newMaterial and back.
	/// </summary>
	/// <param name="go">GameObject to toggle.</param>
	/// <param name="newMaterialId">Id of the new toggle material.</param>
	public static void ToggleMateralForGameObject(GameObject go, int newMaterialId)
	{
		Material newMaterial = BrickMaterials.Instance.GetMaterial(newMaterialId);

		ToggleMateralForGameObject(go, newMaterial);
	}

	/// <summary>
	/// Switch the materials of the renderers in go and its children with
	/// the renderers of the gameobjects of go and its children.
	/// If go is already toggled, revert it 
	/// </summary>
	/// <param name="go">GameObject to toggle</param>
	/// <param name="newMaterial">Material to set if go is not already toggled</param>
	public static void ToggleMateralForGameObject(GameObject go, Material newMaterial = null)
	{
		// If this go has already been colored
		if (toggledGameObjects.Contains(go))
		{
            // Set the original materials back.
			foreach (Renderer r in go.GetComponentsInChildren<Renderer>())
			{
				// Every renderer under go must still be the one cached at toggle time. A renderer
				// added since then has no entry, and the indexer throws.
				r.materials = objectMaterials[r.gameObject];
                objectMaterials.Remove(r.gameObject);
            }

			// Reverting ignores newMaterial, so any second call on the same go undoes the
			// highlight.
			toggledGameObjects.Remove(go);
		}
		else if (newMaterial != null)
		{
            // We must cache the materials as we want to revert back to them.
            foreach (Renderer r in go.GetComponentsInChildren<Renderer>())
            {
                // Reached only with a non-null material; passing null for an untoggled object does
                // nothing. The cache is keyed by each renderer's GameObject.
                objectMaterials[r.gameObject] = r.materials;

                // One slot per existing material, so every submesh gets the highlight and submesh
                // count stays the same.
                Material[] materials = new Material[r.materials.Length];

                for (int i = 0; i < r.materials.Length; ++i)
                {
                    materials[i] = newMaterial;
                }

                r.materials = materials;
            }

            // Add it to the list to we know that we have changed this object.
			toggledGameObjects.Add(go);
		}
	}

	public static bool IsGameObjectToggled(GameObject go)
	{
		return toggledGameObjects.Contains(go);
	}

    /// <summary>
    /// Revert the materials of all toggled renderrs back to their original materials and clear the list
    /// </summary>
	public static void ClearAllGameObjects()
	{
		// Same precondition as a single revert: each toggled root's renderers must still match the
		// cache.
		foreach (GameObject go in toggledGameObjects)
		{
			foreach (Renderer r in go.GetComponentsInChildren<Renderer>())
			{
				r.materials = objectMaterials[r.gameObject];
				objectMaterials.Remove(r.gameObject);
			}
		}

		// Cleared after the loop, because removing items from the list inside the foreach would
		// throw.
		toggledGameObjects.Clear();
	}
}
