/*
 * In-memory model of a parsed Lxfml file: version, name, part-reference groups, and bricks made of
 * parts, each part with material and decoration IDs and bone poses.
 */
namespace LEGO {
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	public class Lxfml {

		public Version lxfmlVersion;
		public string name;

		public class BrickGroup {
			public int[] partRefs;
		}

		public class Brick {

			public class Part
			{
				public class Bone
				{
					public int refId;
					public Vector3 position;
					public Quaternion rotation;
				}
				public int refId;
				public string designId;
				public int[] materials;
				public int[] decorations;
				/// <summary>
				/// These classes keep default reference equality, so a set never merges two entries
				/// with equal field values, and enumeration order is not guaranteed.
				/// </summary>
				public HashSet<Bone> bones = new HashSet<Bone>();
			}

			public int refId;
			public string designId;
			public int order;
			public HashSet<Part> parts = new HashSet<Part>();
		}

		public HashSet<BrickGroup> groups = new HashSet<BrickGroup>();
		public HashSet<Brick> bricks = new HashSet<Brick>();
	}
}
