/*
 * Links a geometry Node to the Connectable that hosts it and caches its projected screen position
 * and size for matching. WorldPosition is worked out from the host's transform on every read.
 * AreSame and GetHashCode both use the node and the host.
 */
using UnityEngine;

namespace BuildingSystem
{   
    /// 几何节点，包括制动和固定节点的数据。
    public class ScreenNode
    {
        public Node node;  //搜索几何形状数据
        public Connectable host;
        public Vector2 screenPosition;
        public float size;

        public Vector3 WorldPosition
        {
            get => host.transform.TransformPoint(node.Position);
        }

        public Color debugColor = new Color(0.2f, 0.2f, 0.2f, 0.5f);

        public void CalculateScreenPosition()
        {
            screenPosition = ScreenUtility.GetAttunatedScreenPoint(WorldPosition, out size);
            // Halves the size that the projection returned.
            size /= 2;
        }

        /// <summary>
        /// Places the node under any given transform rather than its host's, for example under a
        /// pose the brick has not reached yet.
        /// </summary>
        public Vector3 CalculateWorldPosition(Transform transform)
        {
            return transform.TransformPoint(node.Position);
        }

        public bool AreSame(ScreenNode other)
        {
            return other != null && node == other.node && host == other.host;
        }

        public override int GetHashCode()
        {
            // Mixes the two hashes with 17 and 31.
            int hash = 17;

            hash = hash * 31 + node.GetHashCode();
            hash = hash * 31 + host.GetHashCode();

            return hash;
        }
    }
}
