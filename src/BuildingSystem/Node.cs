/*
 * Describes one connection point of a piece in that piece's local space: its position, up
 * direction, a plane direction and whether it is male or female. Clone re-expresses a node in
 * another transform's local space.
 */
using UnityEngine;

namespace BuildingSystem
{
    public class Node
    {
        public enum Type
        {
            Female,
            Male,
        }

        /// <summary>
        /// Field cell codes of the nodes that carry a stud logo: a plain stud and a hollow stud.
        /// </summary>
        public static class NodeType
        {
            public const int Stud = 2;
            public const int VStud = 3;
        }
        public int nodeType = 0;
        public int fieldDataType = 0;
        public Vector3 Position { get; protected set; }
        public Vector3 Up { get; protected set; }
        public Vector3 PlaneDirection { get; protected set; }
        public Type type { get; protected set; }

        public Node(Vector3 position, Vector3 orientation, Vector3 planeDirection, Type type)
        {
            Position = position;
            Up = orientation;
            PlaneDirection = planeDirection;
            this.type = type;
        }

        /// <summary>
        /// Position and Up are moved from originalTransform's space into newTransform's space;
        /// PlaneDirection and type are copied as they are.
        /// </summary>
        public Node Clone(Transform originalTransform, Transform newTransform)
        {
            Vector3 pos = originalTransform.TransformPoint(Position);
            pos = newTransform.InverseTransformPoint(pos);
            Vector3 ori = originalTransform.TransformDirection(Up);
            ori = newTransform.InverseTransformDirection(ori);

            return new Node(pos, ori, PlaneDirection, type);
        }
    }
}
