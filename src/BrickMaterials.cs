/*
 * Singleton, created on first access, that turns LEGO color ids into Standard-shader materials.
 * Each material is cached by id, so all bricks of the same color share one Material. SetMaterial
 * puts the material on the object's own Renderer. If the object has none, it colors each direct
 * child's renderer instead and hides children whose names start with "Decoration".
 */
using System.Collections.Generic;
using UnityEngine;

public class BrickMaterials
{
	private static BrickMaterials instance;

	private Dictionary<int, Material> materials = new Dictionary<int, Material>();

	public static BrickMaterials Instance
	{
		get { 
			if(instance == null){
				instance = new BrickMaterials();
			}
			return instance; 
		}
	}

	public void SetMaterials(GameObject obj, int[] matIds)
	{
		if (matIds.Length > 0)
		{
			// Only the first id is applied; an empty array leaves the object unchanged.
			SetMaterial(obj, matIds[0]);
		}
	}

	public Material GetMaterial(int matId)
	{
		Material mat = null;

		if (materials.ContainsKey(matId))
		{
			mat = materials[matId];
		}
		else if (LEGOColors.colors.ContainsKey(matId))
		{
			Color color = LEGOColors.colors[matId];
			mat = new Material(Shader.Find("Standard"));
			mat.SetColor("_Color", color);
			// For example, alpha 0.5 gets the transparent blend setup with render queue 3000,
			// while alpha 1.0 stays opaque.
			if (color.a <= 0.75f)
			{
				mat.SetFloat("_Mode", 2);
				mat.SetInt("_SrcBlend", (int) UnityEngine.Rendering.BlendMode.SrcAlpha);
				mat.SetInt("_DstBlend", (int) UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
				mat.SetInt("_ZWrite", 0);
				mat.DisableKeyword("_ALPHATEST_ON");
				mat.EnableKeyword("_ALPHABLEND_ON");
				mat.DisableKeyword("_ALPHAPREMULTIPLY_ON");
				mat.renderQueue = 3000;
			}
			materials[matId] = mat;
		}
		else
		{
			// Unknown ids are not cached, so the warning repeats on every call and null is
			// returned.
			Debug.LogWarning("Unknow color " + matId);
		}

		return mat;
	}

	public void SetMaterial(GameObject obj, int matId)
	{
		Material mat = GetMaterial(matId);

		Renderer renderer = obj.GetComponent<Renderer>();

		if (renderer != null)
		{
			renderer.material = mat;
		}
		else
		{
			// Only direct children are visited; renderers deeper in the hierarchy are not changed.
			foreach (Transform child in obj.transform)
			{

				Renderer rendererC = child.gameObject.GetComponent<Renderer>();

				if (rendererC != null)
				{
					if (!child.gameObject.name.StartsWith("Decoration")) {
						rendererC.material = mat;
					} 
					else 
					{
						rendererC.gameObject.SetActive(false);
					}
				}
			}
		}
	}	
}
