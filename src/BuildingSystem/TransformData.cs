using UnityEngine;

namespace BuildingSystem
{   
    /// 几何数据，建造过程中用来分析位置，方向关系。
    public class TransformData
    {
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 scale;

        public TransformData() { }
        public TransformData(Transform transform)
        {
            // Captures local values, so the data is relative to the parent.
            position = transform.localPosition;
            rotation = transform.localRotation;
            scale = transform.localScale;
        }

        // convert relative transform data to world transform data
        public void ConvertToWorld(Transform transform)
        {
            // Treats the stored values as relative to the given transform; the rotation is
            // applied after the transform's world rotation.
            position = transform.TransformPoint(position);
            rotation = transform.rotation * rotation;
            scale = transform.TransformVector(scale);
        }
    }
}
