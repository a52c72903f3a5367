/*
 * Builds BrickType descriptions from XML text assets under Resources/Primitives and caches one per
 * design id. Parsing walks every element: each Custom2DField element becomes a grid of connection
 * nodes in brick space, and each Box element becomes a TransformData for a box collider.
 * GetBrickType is the only public method; it tags the result with its design id before caching it.
 * Lookups that find no asset return null and are not cached, so they are retried and logged again
 * on each call.
 */
using System;
using System.Globalization;
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

namespace BuildingSystem
{
    public class BrickLoader
    {
        /// <summary>
        /// Static, so entries last for the whole program run and are shared by every caller; keyed
        /// by design id.
        /// </summary>
        private static readonly Dictionary<int, BrickType> brickTypeCache = new Dictionary<int, BrickType>();

        // 获取砖块类型
        public static BrickType GetBrickType(int designID)
        {
            // 从缓冲中加载砖块类型
            if (brickTypeCache.ContainsKey(designID))
            {
                return brickTypeCache[designID];
            }

            // 没有就创建一个砖块类型
            string xml = LoadXML(designID);
            BrickType brickType = xml == null ? null : ParsePrimitivesXML(xml);

            if (brickType != null)
            {
                brickType.designID = designID;
                brickTypeCache.Add(designID, brickType);
            }

            return brickType;
        }

        private static string LoadXML(int designID)
        {
            // Loaded from "Primitives/" plus the id's default integer text, inside a Resources
            // folder.
            TextAsset xmlFile = Resources.Load<TextAsset>("Primitives/" + designID);

            if (xmlFile == null)
            {
                Debug.Log("Primitive not found for " + designID);
                return null;
            }

            return xmlFile.text;
        }

        private static BrickType ParsePrimitivesXML(string xml)
        {
            var document = new XmlDocument();
            // With XmlResolver set to null, external entities and DTDs referenced by the XML are
            // not fetched.
            document.XmlResolver = null;
            document.LoadXml(xml);

            var reader = new XmlNodeReader(document);
            var nodes = new List<Node>();
            var colliderTransformData = new List<TransformData>();
            var custom2dFields = new List<Custom2DField>();

            // Reads the whole document in order; elements other than Custom2DField and Box are
            // passed over, but their children are still visited.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        // A user-defined connector.
                        case "Custom2DField":

                            var custom2Dfield = ParseConnection(reader);
                            custom2dFields.Add(custom2Dfield);

                            // Every field's nodes are appended, in document order, to one flat
                            // list that becomes connectionPoints.
                            nodes.AddRange(custom2Dfield.nodes);
                            break;

                        // Collision box of a primitive.
                        case "Box":
                            colliderTransformData.Add(ParseBoxCollider(reader));
                            break;
                    }
                }
            }

            return new BrickType() { connectionPoints = nodes, custom2DFields = custom2dFields.ToArray(), boxColliderTransformData = colliderTransformData.ToArray() };
        }

        private static Custom2DField ParseConnection(XmlReader reader)
        {
            var xmlData = ParseConnectionXML(reader);

            if (xmlData != null)
            {
                ParseNode(xmlData);
            }
            return xmlData;
        }

        private static Custom2DField ParseConnectionXML(XmlReader reader)
        {
            var data = new Custom2DField();

            // Unknown attributes are ignored; any attribute that is left out keeps its default of
            // zero.
            while (reader.MoveToNextAttribute())
            {
                switch (reader.Name)
                {
                    case "type":
                        data.type = Convert.ToInt16(reader.Value);
                        break;
                    case "width":
                        // Halved with integer division: width "4" gives 2 node columns, and "5"
                        // also gives 2.
                        data.width = Convert.ToInt16(reader.Value) / 2;
                        break;
                    case "height":
                        data.height = Convert.ToInt16(reader.Value) / 2;
                        break;
                    case "angle":
                        data.angle = Convert.ToSingle(reader.Value, CultureInfo.InvariantCulture);
                        break;
                    case "ax":
                        data.axis.x = Convert.ToSingle(reader.Value, CultureInfo.InvariantCulture);
                        break;
                    case "ay":
                        data.axis.y = Convert.ToSingle(reader.Value, CultureInfo.InvariantCulture);
                        break;
                    case "az":
                        data.axis.z = Convert.ToSingle(reader.Value, CultureInfo.InvariantCulture);
                        break;
                    case "tx":
                        data.position.x = Convert.ToSingle(reader.Value, CultureInfo.InvariantCulture);
                        break;
                    case "ty":
                        data.position.y = Convert.ToSingle(reader.Value, CultureInfo.InvariantCulture);
                        break;
                    case "tz":
                        data.position.z = Convert.ToSingle(reader.Value, CultureInfo.InvariantCulture);
                        break;
                }
            }
            // MoveToContent moves the reader from its last attribute back to the owning element,
            // so ReadString returns that element's text, which is then split on commas into cell
            // entries.
            reader.MoveToContent();
            data.fieldDataArray = reader.ReadString().Split(',');
            return data;
        }

        private static void ParseNode(Custom2DField data)
        {
            var result = new List<Node>();
            var rotation = Quaternion.AngleAxis(data.angle, data.axis);
            var up = rotation * Vector3.up;
            // right is the cross product of the rotated up and rotated forward; each node stores
            // both axes with its position.
            var right = Vector3.Cross(up, rotation * Vector3.forward);

            for (int x = 0; x < data.width; x += 1)
            {
                for (int y = 0; y < data.height; y += 1)
                {
                    // The text holds a grid (2*width+1) entries wide, and nodes read its odd rows
                    // and columns. Example: width 2, x=1, y=0 gives 1*5 + 3 = 8. The text must
                    // hold at least (2*height+1)*(2*width+1) entries.
                    var i = (y * 2 + 1) * (data.width * 2 + 1) + (x * 2 + 1);
                    var fieldData = data.fieldDataArray[i].Split(':');
                    // Cells whose first code is 9 or 29 produce no node; the part of the entry
                    // after ':' is not used.
                    switch (fieldData[0])
                    {
                        case "9":
                        case "29":
                            continue;
                    }

                    var delta = new Vector3(.4f, 0, .4f);
                    // Cells are 0.8 apart with a 0.4 offset, and x runs negative: x=1, y=0 gives
                    // local (-0.4, 0, 0.4) before the field rotation and position are applied.
                    var pos = data.position + rotation * (new Vector3(-.8f * x, 0, +.8f * y) + delta);
                    // Field type 23 maps to a male node, every other type to a female one.
                    result.Add(new Node(pos, up, right, data.type == 23 ? Node.Type.Male : Node.Type.Female)
                    {
                        nodeType = int.Parse(fieldData[0])
                    });
                }
            }

            // Nodes are stored on the field object itself; ParsePrimitivesXML then copies them
            // into the shared list.
            data.nodes = result;
        }

        private static TransformData ParseBoxCollider(XmlReader reader)
        {
            TransformData result = null;
            var xmlData = ParseBoxColliderXML(reader);

            if (xmlData != null)
            {
                result = ProcessBoxCollider(xmlData);
            }

            return result;
        }

        // 碰撞盒组件 xml 信息
        private static BoxData ParseBoxColliderXML(XmlReader reader)
        {
            var data = new BoxData();

            while (reader.MoveToNextAttribute())
            {
                switch (reader.Name)
                {
                    case "sX":
                        // Sizes are doubled, so sX "0.5" gives a box 1 unit wide.
                        data.boxSize.x = Convert.ToSingle(reader.Value, CultureInfo.InvariantCulture) * 2;
                        break;
                    case "sY":
                        data.boxSize.y = Convert.ToSingle(reader.Value, CultureInfo.InvariantCulture) * 2;
                        break;
                    case "sZ":
                        data.boxSize.z = Convert.ToSingle(reader.Value, CultureInfo.InvariantCulture) * 2;
                        break;
                    case "angle":
                        data.angle = Convert.ToSingle(reader.Value, CultureInfo.InvariantCulture);
                        break;
                    case "ax":
                        data.rotationAxis.x = Convert.ToSingle(reader.Value, CultureInfo.InvariantCulture);
                        break;
                    case "ay":
                        data.rotationAxis.y = Convert.ToSingle(reader.Value, CultureInfo.InvariantCulture);
                        break;
                    case "az":
                        data.rotationAxis.z = Convert.ToSingle(reader.Value, CultureInfo.InvariantCulture);
                        break;
                    case "tx":
                        // Only tx is negated; ty and tz are used as read.
                        data.relPos.x = -Convert.ToSingle(reader.Value, CultureInfo.InvariantCulture);
                        break;
                    case "ty":
                        data.relPos.y = Convert.ToSingle(reader.Value, CultureInfo.InvariantCulture);
                        break;
                    case "tz":
                        data.relPos.z = Convert.ToSingle(reader.Value, CultureInfo.InvariantCulture);
                        break;
                }
            }

            return data;
        }

        private static TransformData ProcessBoxCollider(BoxData data)
        {
            var result = new TransformData();
            // The angle-axis rotation is turned into Euler angles; x and y are then negated and y
            // is shifted by -180 before the collider's local rotation is rebuilt.
            var euler = Quaternion.AngleAxis(data.angle, data.rotationAxis).eulerAngles;
            result.scale = data.boxSize;
            result.rotation = Quaternion.Euler(-euler.x, -euler.y - 180, euler.z);
            result.position = data.relPos;
            return result;
        }

        /// <summary>
        /// Holds one parsed field: width and height are node counts after halving, fieldDataArray
        /// is the raw comma-split text, and nodes is filled by ParseNode.
        /// </summary>
        public class Custom2DField
        {
            public Vector3 position;
            public Vector3 axis;
            public int type;
            public int width;
            public int height;
            public float angle;
            public string[] fieldDataArray;
            public List<Node> nodes;
        }

        // 碰撞盒组件
        private class BoxData
        {
            // box 的相对坐标
            public Vector3 relPos;
            // box 碰撞盒的大小
            public Vector3 boxSize;
            // box 的旋转轴
            public Vector3 rotationAxis;
            // Box 旋转的 角度
            public float angle;
        }
    }
}
