/*
 * Maps numeric colour codes to Unity colours in one static table and converts both ways. GetColor
 * looks a code up by int or by ColorCode, and GetMaterialID scans the table to turn a colour back
 * into a code. Every ColorCode member has a key in colors, but the table also holds codes with no
 * member, so the int overload reaches more entries than the enum one.
 */
using System.Collections.Generic;
using UnityEngine;

public class LEGOColors
{
    /// <summary>
    /// Named subset of the codes in colors; some table keys (e.g. 315, 40–49) have no enum
    /// member.
    /// </summary>
    public enum ColorCode
    {
        white = 1,
        yellow = 3,
        whiteYellow = 5,
        orange = 18,
        red = 21,
        blue = 23,
        orangeYellow = 24,
        black = 26,
        darkGreen = 28,
        green = 37,
        brown = 38,
        blue2 = 102,
        orange2 = 106,
        pink = 113,
        green2 = 119,
        whiteGreen = 120,
        redPurple = 124,
        whitePurple = 131,
        blueGrey = 135,
        purple = 138,
        brown2 = 139,
        darkBlue = 140,
        darkGreen2 = 141,
        skyBlue = 143,
        chocalate = 148,
        greyGreen = 151,
        darkRed = 154,
        orange3 = 191,
        darkRed2 = 192,
        grey = 194,
        darkPurple = 199,
        whiteGrey = 208,
        skyBlue2 = 212,
        purple2 = 221,
        pink2 = 222,
        yellowOrangeWhite = 226,
        purpleDark = 268,
        orangeWhite = 283,
        yellowWhite = 294,
        brown3 = 297,
        grey2 = 298,
        darkBrown = 308,
        brown4 = 312,
        blue3 = 321,
        blue4 = 322
    }

    /// <summary>
    /// Each Color32 entry is stored as a Color, so every channel becomes byte/255. Alpha 255 gives
    /// 1, while alpha 192 (codes 40–44, 47–49, 126, 182 and 111) gives about 0.75, so those entries
    /// are partly transparent. Two pairs share one value (131 and 315, 113 and 222), which affects
    /// the reverse lookup.
    /// </summary>
    public static Dictionary<int, Color> colors = new Dictionary<int, Color>
    {
        { 1, new Color32(244, 244, 244, 255) },
        { 3, new Color32(249, 233, 153, 255) },
        { 5, new Color32(217, 187, 123, 255) },
        { 18, new Color32(214, 114, 64, 255) },
        { 21, new Color32(222, 0, 13, 255) },
        { 23, new Color32(0, 87, 168, 255) },
        { 24, new Color32(254, 196, 0, 255) },
        { 26, new Color32(22, 35, 43, 255) },
        { 28, new Color32(0, 123, 40, 255) },
        { 37, new Color32(0, 150, 36, 255) },
        { 38, new Color32(168, 61, 21, 255) },
        { 102, new Color32(71, 140, 198, 255) },
        { 106, new Color32(231, 99, 24, 255) },
        { 113, new Color32(238, 157, 195, 255) },
        { 119, new Color32(149, 185, 11, 255) },
        { 120, new Color32(216, 228, 141, 255) },
        { 124, new Color32(156, 0, 127, 255) },
        { 131, new Color32(156, 149, 199, 255) },
        { 315, new Color32(156, 149, 199, 255) },
        { 135, new Color32(94, 116, 140, 255) },
        { 138, new Color32(141, 116, 82, 255) },
        { 139, new Color32(116, 73, 48, 255) },
        { 140, new Color32(0, 37, 65, 255) },
        { 141, new Color32(0, 52, 22, 255) },
        { 143, new Color32(202, 227, 246, 255) },
        { 148, new Color32(73, 63, 59, 255) },
        { 151, new Color32(95, 130, 101, 255) },
        { 154, new Color32(128, 8, 27, 255) },
        { 191, new Color32(244, 155, 0, 255) },
        { 192, new Color32(98, 28, 12, 255) },
        { 194, new Color32(150, 150, 150, 255) },
        { 199, new Color32(76, 81, 86, 255) },
        { 208, new Color32(228, 228, 218, 255) },
        { 212, new Color32(135, 192, 234, 255) },
        { 221, new Color32(222, 55, 139, 255) },
        { 222, new Color32(238, 157, 195, 255) },
        { 226, new Color32(255, 228, 104, 255) },
        { 268, new Color32(44, 21, 119, 255) },
        { 283, new Color32(245, 193, 137, 255) },
        { 294, new Color32(254, 252, 213, 255) },
        { 297, new Color32(170, 127, 46, 255) },
        { 298, new Color32(118, 118, 118, 255) },
        { 308, new Color32(53, 33, 0, 255) },
        { 312, new Color32(170, 125, 85, 255) },
        { 321, new Color32(7, 139, 201, 255) },
        { 322, new Color32(54, 174, 191, 255) },
        { 40, new Color32(238, 238, 238, 192) },
        { 41, new Color32(224, 52, 41, 192) },
        { 42, new Color32(182, 224, 239, 192) },
        { 43, new Color32(80, 177, 232, 192) },
        { 44, new Color32(249, 239, 105, 192) },
        { 47, new Color32(231, 102, 72, 192) },
        { 48, new Color32(99, 178, 110, 192) },
        { 49, new Color32(250, 237, 91, 192) },
        { 126, new Color32(154, 149, 199, 192) },
        { 182, new Color32(236, 118, 14, 192) },
        { 111, new Color32(189, 173, 162, 192) }
    };


    /// <summary>
    /// Throws KeyNotFoundException for a code with no key, such as 45, so a fallback needs a
    /// colors.ContainsKey check first.
    /// </summary>
    public static Color GetColor(int code)
    {
        return colors[code];
    }

    /// <summary>
    /// Succeeds for every declared ColorCode member; a value cast from an int outside the table
    /// throws as in the int overload.
    /// </summary>
    public static Color GetColor(ColorCode colorCode)
    {
        return colors[(int)colorCode];
    }

    /// <summary>
    /// Walks every entry using Color's equality operator, so GetMaterialID(GetColor(21)) returns
    /// 21. For a shared value the key returned depends on the dictionary's enumeration order, for
    /// example either 131 or 315.
    /// </summary>
    public static int GetMaterialID(Color color)
    {
        foreach (var item in colors)
        {
            if (item.Value == color)
            {
                return item.Key;
            }
        }

        // A colour with no match maps to code 1 instead of failing, so a miss looks the same as
        // real white.
        return (int)ColorCode.white;
    }
}
