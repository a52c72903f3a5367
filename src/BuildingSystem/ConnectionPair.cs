/*
 * Pairs a node on the piece being moved with a node it may attach to, and measures that pairing in
 * screen and world space. Distances are taken to the static node; offsets give the translation
 * that carries the picked node onto it.
 */
using UnityEngine;

namespace BuildingSystem {
	public struct ConnectionPair {
		public ConnectionPair(ScreenNode pickedNode, ScreenNode staticNode) {
			this.pickedNode = pickedNode;
			this.staticNode = staticNode;
		}

		public ScreenNode pickedNode { get; private set; }
		public ScreenNode staticNode { get; private set; }

		/// <summary>
		/// Squared distances keep the ordering of plain distances without a square root, so they
		/// serve for picking the nearest pair.
		/// </summary>
		public float GetDistanceSqrToCursor(Vector2 cursorPostion) {
			return (cursorPostion - staticNode.screenPosition).sqrMagnitude;
		}

		public float GetWorldDistanceSqr(Vector3 position) {
			return (staticNode.WorldPosition - position).sqrMagnitude;
		}

		public Vector3 WorldOffset {
			get {
				return staticNode.WorldPosition - pickedNode.WorldPosition;
			}
		}

		/// <summary>
		/// Same subtraction as WorldOffset, but the picked node's position comes from
		/// CalculateWorldPosition with the given transform.
		/// </summary>
		public Vector3 CalculateWorldOffset(Transform transform) {
			return staticNode.WorldPosition - pickedNode.CalculateWorldPosition(transform);
		}

		/// <summary>
		/// Both nodes are null here, so Empty equals only other pairs whose nodes are both null.
		/// </summary>
		public static ConnectionPair Empty { get { return new ConnectionPair(); } }

		public override bool Equals(object obj) {
			if (obj == null || !(obj is ConnectionPair)) return false;
			var other = (ConnectionPair)obj;
			if (pickedNode == null && other.pickedNode == null && staticNode == null && other.staticNode == null) {
				return true;
			}
			return pickedNode != null && staticNode != null && pickedNode.AreSame(other.pickedNode) && staticNode.AreSame(other.staticNode);
		}

		/// <summary>
		/// Multiply-add with 17 and 31; a null node contributes zero.
		/// </summary>
		public override int GetHashCode() {
			int hash = 17;
			hash = hash * 31 + (pickedNode != null ? pickedNode.GetHashCode() : 0);
			return hash * 31 + (staticNode != null ? staticNode.GetHashCode() : 0);
		}

		public static bool operator ==(ConnectionPair c1, ConnectionPair c2) {
			return c1.Equals(c2);
		}

		public static bool operator !=(ConnectionPair c1, ConnectionPair c2) {
			return !c1.Equals(c2);
		}
	}
}
