/*
 * Serializes a list of bricks into an LXFML XML string. It writes a fixed header, then a Meta
 * block taken from LXFMLData.Instance's category and sprite, then one Brick/Part/Bone group per
 * brick with a shared numeric id and a 3×4 transformation. Each brick's world rotation and
 * position are mirrored along x before they are written. An empty list yields an empty string, not
 * an empty document.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using BuildingSystem;

public class LxfmlSaver
{
    /// <summary>
    /// Generate a string that represents the current model and return it as a string.
    /// </summary>
    /// <param name="bricks"></param>
    /// <returns>string containing the final lxfml structure.</returns>
    public static string GenerateString(List<Brick> bricks)
    {
        if (bricks.Count > 0)
        {
            StringBuilder builder = new StringBuilder();
            int refIdCounter = 0;

            builder.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"no\"?>");
            builder.AppendLine("<LXFML versionMajor=\"5\" versionMinor=\"0\" name=\"Untitled\">");
            builder.AppendLine("<Meta>");
            builder.AppendLine("<Application name=\"LEGO Imagine Prototype\" versionMajor=\"0\" versionMinor=\"1\"/>");
            // Needs LXFMLData.Instance to exist and buildSprite to be non-null, or this line
            // throws. The category is written both as its integer value and as its name.
            builder.AppendLine("<Category index=\"" + (int)LXFMLData.Instance.buildCategory + "\" name=\"" + LXFMLData.Instance.buildCategory.ToString() + "\"/>");
            builder.AppendLine("<Sprite name=\"" + LXFMLData.Instance.buildSprite.name + "\"/>");
            builder.AppendLine("</Meta>");
            builder.AppendLine("<Bricks>");

            // The lambda captures refIdCounter, so each increment carries over to the next brick:
            // three bricks get refIDs 0, 1 and 2. Brick, Part and Bone of one brick share the same
            // id.
            bricks.ForEach(brick =>
            {
                Transform bTr = brick.transform;

                string brickRow = "<Brick refID=\"" + refIdCounter + "\" designID=\"" + brick.brickType.designID + "\">";
                string partRow = "<Part refID=\"" + refIdCounter + "\" designID=\"" + brick.brickType.designID + "\" materials=\"" + Convert.ToString(brick.materialID) + "\" decoration=\"0\">";


                Quaternion q = Quaternion.Euler(bTr.eulerAngles);
                q.x = -q.x; //flipping x axis

                Matrix4x4 m = GeneralUtilities.RotationQuaternion(q).transpose;

                // Negating x mirrors the position to go with the negated quaternion x. SetRow(3)
                // overwrites whatever the transpose left in row 3, so the translation ends up in
                // m30..m32.
                Vector4 pos = new Vector4() { x = -bTr.position.x, y = bTr.position.y, z = bTr.position.z, w = 1f };
                m.SetRow(3, pos);


                // Twelve values: three rotation rows, then the translation row (m30..m32), each to
                // 25 decimal places with a dot and no group separators, whatever the culture.
                string boneRow = "<Bone refID=\"" + refIdCounter + "\" transformation=\"" + m.m00.ToString("F25", CultureInfo.InvariantCulture) + ", " + m.m01.ToString("F25", CultureInfo.InvariantCulture) + ", " + m.m02.ToString("F25", CultureInfo.InvariantCulture) + ", "
                    + m.m10.ToString("F25", CultureInfo.InvariantCulture) + ", " + m.m11.ToString("F25", CultureInfo.InvariantCulture) + ", " + m.m12.ToString("F25", CultureInfo.InvariantCulture) + ", "
                    + m.m20.ToString("F25", CultureInfo.InvariantCulture) + ", " + m.m21.ToString("F25", CultureInfo.InvariantCulture) + ", " + m.m22.ToString("F25", CultureInfo.InvariantCulture) + ", "
                    + m.m30.ToString("F25", CultureInfo.InvariantCulture) + ", " + m.m31.ToString("F25", CultureInfo.InvariantCulture) + ", " + m.m32.ToString("F25", CultureInfo.InvariantCulture) + "\">"
                    + " </Bone>";


                builder.AppendLine(brickRow);
                builder.AppendLine(partRow);
                builder.AppendLine(boneRow);
                // Part and Brick are closed in reverse order of opening, which nests Bone inside
                // Part inside Brick.
                builder.AppendLine("</Part>");
                builder.AppendLine("</Brick>");

                refIdCounter++;
            });

            builder.AppendLine("</Bricks>");
            builder.AppendLine("</LXFML>");

            return builder.ToString();
        }

        return string.Empty;
    }
}
