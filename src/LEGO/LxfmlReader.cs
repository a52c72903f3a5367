/*
 * Parses an Lxfml XML document into an Lxfml object in a single pass. ReadLxfml reads the root
 * attributes and a Meta block, writing its category and sprite straight into LXFMLData.Instance.
 * It then reads every brick, part and bone, turning each bone's twelve-number transformation into
 * a Unity position and rotation through GetPosition and GetRotation. Group systems are read only
 * when requested, and small helpers split comma lists into int or float arrays.
 */
namespace LEGO {
    using System;
    using System.Xml;
    using System.Xml.Serialization;
    using UnityEngine;

    public static class LxfmlReader
    {
        /// <summary>
        /// Returns false only for a null document; any missing node or attribute throws, and the
        /// exception reaches the caller. Results are added to the sets already in lxfml, which must
        /// not be null.
        /// </summary>
        public static bool ReadLxfml(XmlDocument lxfmlDoc, ref Lxfml lxfml, bool readGroups = false)
        {

            bool isSuccess = false;

            if (lxfmlDoc != null)
            {
                try
                {
                    isSuccess = true;

                    XmlNode rootNode = lxfmlDoc.SelectSingleNode("LXFML");
                    var vMajor = rootNode.Attributes["versionMajor"];
                    var vMinor = rootNode.Attributes["versionMinor"];
                    // For example, versionMajor "5" and versionMinor "0" give version 5.0.
                    lxfml.lxfmlVersion = new Version(vMajor.Value + "." + vMinor.Value);

                    var nameAttrib = rootNode.Attributes["name"];
                    lxfml.name = nameAttrib.Value;

                    var meta = rootNode.SelectSingleNode("Meta");
                    var category = meta.SelectSingleNode("Category");
                    var catIndex = category.Attributes["index"];
                    var sprite = meta.SelectSingleNode("Sprite");
                    var spriteName = sprite.Attributes["name"];

                    string spriteString = spriteName.Value;
                    int catID = int.Parse(catIndex.Value);

                    // A category index of -1 leaves LXFMLData untouched.
                    if (catID != -1)
                    {

                        LXFMLData.Instance.buildCategory = (Category)catID;

                        // This compares against the literal text "null"; the attribute itself must
                        // still exist.
                        if (spriteName.Value != "null")
                        {
                            // Indices 0 to 3 pick a sprite. Any other index still sets
                            // buildCategory but leaves buildSprite as it was.
                            if (catID == 0)
                            {
                                LXFMLData.Instance.buildSprite = SpriteLibrary.GetSprite(Category.Animals, spriteString);
                            }
                            if (catID == 1)
                            {
                                LXFMLData.Instance.buildSprite = SpriteLibrary.GetSprite(Category.Things, spriteString);
                            }
                            if (catID == 2)
                            {
                                LXFMLData.Instance.buildSprite = SpriteLibrary.GetSprite(Category.Buildings, spriteString);
                            }
                            if (catID == 3)
                            {
                                LXFMLData.Instance.buildSprite = SpriteLibrary.GetSprite(Category.Vehicles, spriteString);
                            }
                        }
                    }

                    var bricksNode = rootNode.SelectSingleNode("Bricks");
                    var bricksList = bricksNode.SelectNodes("Brick");

                    foreach (var node in bricksList)
                    {
                        var bNode = (XmlNode)node;
                        var brick = new Lxfml.Brick();

                        brick.refId = Convert.ToInt32(bNode.Attributes["refID"].Value);
                        brick.designId = bNode.Attributes["designID"].Value;
                        // order is optional and defaults to 0.
                        if (bNode.Attributes["order"] != null)
                            brick.order = Convert.ToInt32(bNode.Attributes["order"].Value);
                        else
                            brick.order = 0;

                        var partsList = bNode.SelectNodes("Part");

                        foreach (var part in partsList)
                        {
                            var pNode = (XmlNode)part;
                            var mPart = new Lxfml.Brick.Part();
                            mPart.refId = Convert.ToInt32(pNode.Attributes["refID"].Value);
                            mPart.designId = pNode.Attributes["designID"].Value;
                            // A list such as "26,0" gives [26, 0]. An empty entry, such as one
                            // left by a trailing comma, makes Convert throw.
                            mPart.materials = StringToIntArray(pNode.Attributes["materials"].Value.Split(','));

                            var decorationAttrib = pNode.Attributes["decoration"];
                            // decorations stays null when the attribute is absent.
                            if (decorationAttrib != null)
                            {
                                mPart.decorations = StringToIntArray(decorationAttrib.Value.Split(','));
                            }

                            var bonesList = pNode.SelectNodes("Bone");
                            foreach (var bone in bonesList)
                            {
                                var boneNode = (XmlNode)bone;
                                var mBone = new Lxfml.Brick.Part.Bone();
                                mBone.refId = Convert.ToInt32(boneNode.Attributes["refID"].Value);

                                var m = new Matrix4x4();
                                // Fewer than twelve values make the loop below throw
                                // IndexOutOfRangeException.
                                var txfm = StringToFloatArray(boneNode.Attributes["transformation"].Value.Split(','));
                                // The twelve values fill rows 0 to 3, three at a time, with a zero
                                // fourth column: rows 0 to 2 hold the rotation and row 3 the
                                // translation. For example, "1,0,0,0,1,0,0,0,1,2,3,4" gives
                                // identity rows and row 3 = (2, 3, 4).
                                for (int i = 0; i < 4; i++)
                                {
                                    m.SetRow(i, new Vector4(txfm[i * 3], txfm[i * 3 + 1], txfm[i * 3 + 2], 0));
                                }

                                mBone.position = GetPosition(m);
                                mBone.rotation = GetRotation(m);
                                mPart.bones.Add(mBone);
                            }

                            brick.parts.Add(mPart);
                        }
                        lxfml.bricks.Add(brick);
                    }

                    if (readGroups)
                    {
                        // When readGroups is true, the GroupSystems node is required.
                        var groupSystemsNode = rootNode.SelectSingleNode("GroupSystems");
                        var groupSystemList = groupSystemsNode.SelectNodes("GroupSystem");
                        foreach (var group in groupSystemList)
                        {
                            var gNode = (XmlNode)group;
                            // Only the first Group inside each GroupSystem is read.
                            var groupNode = gNode.SelectSingleNode("Group");
                            var mGroup = new Lxfml.BrickGroup();
                            mGroup.partRefs = StringToIntArray(groupNode.Attributes["partRefs"].Value.Split(','));
                            lxfml.groups.Add(mGroup);
                        }
                    }

                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            return isSuccess;
        }

        static int[] StringToIntArray(params string[] sList)
        {
            int[] res = new int[sList.Length];
            for (int i = 0; i < sList.Length; i++)
            {
                // Parses with the current culture, unlike the float parser.
                res[i] = Convert.ToInt32(sList[i]);
            }
            return res;
        }
        static float[] StringToFloatArray(params string[] sList)
        {
            float[] res = new float[sList.Length];
            for (int i = 0; i < sList.Length; i++)
            {
                // The invariant culture keeps "0.5" readable on devices whose locale uses a
                // decimal comma.
                res[i] = Convert.ToSingle(sList[i], System.Globalization.CultureInfo.InvariantCulture);
            }
            return res;
        }

        private static Vector3 GetPosition(Matrix4x4 m)
        {
            // Matrix4x4's single index is column-major (row + 4 × column), so 3, 7 and 11 are row
            // 3, columns 0 to 2: the translation. X is negated, so the example above gives (-2, 3,
            // 4).
            return new Vector3(-m[3], m[7], m[11]);
        }

        /// <summary>
        /// Standard matrix-to-quaternion conversion on the upper 3x3. Each branch builds s from the
        /// largest of the trace and the diagonal terms, so the division stays away from zero. For
        /// the identity example the trace is 3, s = 0.5 / √4 = 0.25, w = 1, and x, y and z are 0.
        /// </summary>
        private static Quaternion GetRotation(Matrix4x4 m)
        {
            Quaternion q = new Quaternion();
            float trace = m[0, 0] + m[1, 1] + m[2, 2];
            if (trace > 0)
            {
                float s = 0.5f / Mathf.Sqrt(trace + 1f);
                q.w = 0.25f / s;
                q.x = (m[2, 1] - m[1, 2]) * s;
                q.y = (m[0, 2] - m[2, 0]) * s;
                q.z = (m[1, 0] - m[0, 1]) * s;
            }
            else if (m[0, 0] > m[1, 1] && m[0, 0] > m[2, 2])
            {
                float s = 2.0f * Mathf.Sqrt(1.0f + m[0, 0] - m[1, 1] - m[2, 2]);
                q.w = (m[2, 1] - m[1, 2]) / s;
                q.x = 0.25f * s;
                q.y = (m[0, 1] + m[1, 0]) / s;
                q.z = (m[0, 2] + m[2, 0]) / s;
            }
            else if (m[1, 1] > m[2, 2])
            {
                float s = 2.0f * Mathf.Sqrt(1.0f + m[1, 1] - m[0, 0] - m[2, 2]);
                q.w = (m[0, 2] - m[2, 0]) / s;
                q.x = (m[0, 1] + m[1, 0]) / s;
                q.y = 0.25f * s;
                q.z = (m[1, 2] + m[2, 1]) / s;
            }
            else
            {
                float s = 2.0f * Mathf.Sqrt(1.0f + m[2, 2] - m[0, 0] - m[1, 1]);
                q.w = (m[1, 0] - m[0, 1]) / s;
                q.x = (m[0, 2] + m[2, 0]) / s;
                q.y = (m[1, 2] + m[2, 1]) / s;
                q.z = 0.25f * s;
            }
            // The x component is negated, as GetPosition also negates x.
            q.x = -q.x;
            return q;
        }

    }
}
