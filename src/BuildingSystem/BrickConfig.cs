/*
 * Flags for which parts a built brick gets. Default turns all four on, whereas new BrickConfig()
 * leaves all of them false.
 */
using UnityEngine;

namespace BuildingSystem
{
	public struct BrickConfig
	{
		public bool addRenderer;
		public bool addCollider;
		public bool addRigidBody;
		public bool addStudLogo;

		public static BrickConfig Default
		{
			get
			{
				return new BrickConfig
				{
					addCollider = true,
					addRenderer = true,
					addRigidBody = true,
					addStudLogo = true
				};
			}
		}
	}
}
