/*
 * Describes one brick design: its id, connection nodes, custom 2D fields and box collider
 * transforms, all filled by BrickLoader. AddCollider makes one child GameObject with a BoxCollider
 * per stored box and places it by local position, rotation and scale. Because a BoxCollider's
 * default size is one unit, the child's scale sets the box's dimensions.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BuildingSystem
{
    // 生成一个砖块类型
    public class BrickType
    {
        public int designID;
        public List<Node> connectionPoints;
        public TransformData[] boxColliderTransformData;
        public BrickLoader.Custom2DField[] custom2DFields;
      
        // 给这个物体添加一个碰撞盒
        public GameObject[] AddCollider(GameObject root, bool isTrigger = false)
        {
            var colliderObjects = new GameObject[boxColliderTransformData.Length];
            for (var i = 0; i < boxColliderTransformData.Length; i++)
            {
               var collider = boxColliderTransformData[i];
                var go = new GameObject("BoxCollider");
                var boxCollider = go.AddComponent<BoxCollider>();
                boxCollider.isTrigger = isTrigger;
                go.transform.SetParent(root.transform);
                go.transform.localPosition = collider.position;
                go.transform.localRotation = collider.rotation;
                go.transform.localScale = collider.scale;

                // Children are returned in the same order as boxColliderTransformData.
                colliderObjects[i] = go;
            }

            return colliderObjects;
        }
    }
}
