/*
 * Builds scene objects from an Lxfml model through a lazily created shared instance. Each part is
 * instantiated from a prefab loaded by design ID, renamed, given its materials, placed at its
 * first bone and optionally given stud logos.
 */
namespace LEGO {
	using System.Collections.Generic;
	using UnityEngine;

	public class ModelCreator {

		private static ModelCreator instance;

		private ModelCreator() { }

		public static ModelCreator Instance {
			get {
				if (instance == null) {
					instance = new ModelCreator();
				}
				return instance;
			}
		}

		public List< GameObject > InstantiateLxfml(Lxfml lxfml, GameObject parent, bool applyLogo = true)
		{
			// The cache lives for one call only, so each design ID is loaded from Resources at
			// most once per model.
			Dictionary< string, GameObject > prefabs = new Dictionary< string, GameObject >();
			List<GameObject> bricks = new List<GameObject>();

			foreach (var brick in lxfml.bricks)
			{
				foreach ( var part in brick.parts )
				{
					string designId = part.designId;
					GameObject prefab = null;
					if( prefabs.ContainsKey( designId ) )
					{
						prefab = prefabs[designId];
					}
					if( prefab == null )
					{
						prefab = Resources.Load< GameObject >( "Geometry/" + designId );
						if( prefab == null )
						{
							Debug.LogError( "Missing FBX -> " + designId );
							// Missing prefabs are skipped, so the returned list can hold fewer
							// objects than there are parts, but it is never null.
							continue;
						}
						prefabs[designId] = prefab;
					}
					GameObject obj = GameObject.Instantiate( prefab );

					GameObject.Destroy(obj.GetComponent<Animation>());
					SanitizeName(obj);
					
					BrickMaterials.Instance.SetMaterials(obj, part.materials);
					foreach (var bone in part.bones)
					{
						obj.transform.position = bone.position;
						obj.transform.rotation = bone.rotation;
						// Only the first bone the set yields is used for placement.
						break;
					}
					if( parent != null )
					{
						// Setting the parent this way keeps the world pose assigned above.
						obj.transform.parent = parent.transform;
					}

					if(applyLogo) {
						StudAdder.ApplyLogoTextureToStudsOnBrick(obj, designId);
					}
					bricks.Add(obj);
				}
			}
			prefabs.Clear();
			prefabs = null;
			return bricks;
		}

		public void SanitizeName(GameObject obj)
		{
			if (obj != null)
			{
				string name = obj.name;
				if (!char.IsNumber(name[name.Length - 1]))
				{
					// Strips the seven-character "(Clone)" suffix that Instantiate adds, so
					// "3001(Clone)" becomes "3001". Names ending in a digit are left alone.
					obj.name = name.Remove(name.Length - 7, 7);
				}
			}
		}
	}
}
