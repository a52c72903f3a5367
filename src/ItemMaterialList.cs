/*
 * Holds three static lookup tables, each mapping the keys 0 through 23 to a short ordered list of
 * integers. All three are built by collection initializers when the class is first used. A
 * duplicate key in any initializer would throw during that type initialization, and then none of
 * the tables could be used. The fields are public, static and not readonly. Any code can reassign
 * them or edit a list, and the change is seen by every later lookup.
 */
using System.Collections.Generic;

/// <summary>
/// Has only static members, so callers reach the tables through the class name and never need an
/// instance.
/// </summary>
public class ItemMaterialList
{

    /// <summary>
    /// Every key from 0 to 23 is present, each with 2 to 5 values and no value repeated within a
    /// list. Keys 2 and 9, 4 and 5, 7 and 8, 10 and 11, and 22 and 23 hold equal contents. They are
    /// still separate List objects, so editing one leaves its twin unchanged. Example:
    /// AnimalsMatList[14] yields 21, 139, 24, 321, 5, while AnimalsMatList[24] throws
    /// KeyNotFoundException; TryGetValue avoids that throw. The values 297, 308 and 312 appear only
    /// at key 16.
    /// </summary>
    public static Dictionary<int, List<int>> AnimalsMatList = new Dictionary<int, List<int>>
    {
        {
            0, new List<int>()
            {
                1, 194, 135
            }
        },
        {
            1, new List<int>()
            {
                194, 135
            }
        },
        {
            2, new List<int>()
            {
                5,18,106
            }
        },
        {
            3, new List<int>()
            {
                1, 5,18,26
            }
        },
        {
            4, new List<int>()
            {
                1, 194
            }
        },
        {
            5, new List<int>()
            {
                1, 194
            }
        },
        {
            6, new List<int>()
            {
                37,28,5
            }
        },
        {
            7, new List<int>()
            {
                28,1, 21,141
            }
        },
        {
            8, new List<int>()
            {
                28,1, 21,141
            }
        },
        {
            9, new List<int>()
            {
                5,18,106
            }
        },
        {
            10, new List<int>()
            {
                5,18,139
            }
        },
        {
            11, new List<int>()
            {
                5,18,139
            }
        },
        {
            12, new List<int>()
            {
                1, 140,194, 18
            }
        },
        {
            13, new List<int>()
            {
                106, 24,26
            }
        },
        {
            14, new List<int>()
            {
                21, 139, 24,321,5
            }
        },
        {
            15, new List<int>()
            {
                1, 140,18,113
            }
        },
        {
            16, new List<int>()
            {
                1, 308,297,312
            }
        },
        {
            17, new List<int>()
            {
                1, 26,18,5
            }
        },
        {
            18, new List<int>()
            {
                26, 135,21
            }
        },
        {
            19, new List<int>()
            {
                106, 18, 24
            }
        },
        {
            20, new List<int>()
            {
                26,5,139
            }
        },
        {
            21, new List<int>()
            {
                1,21,26,23
            }
        },
        {
            22, new List<int>()
            {
                1,26,102,23
            }
        },
        {
            23, new List<int>()
            {
                1,26,102,23
            }
        }
    };


    /// <summary>
    /// Keys 0 through 23 are all present, with 2 to 6 values each. Key 22 is the only six-value
    /// list and key 11 the only two-value one. Keys 0 and 6 hold equal contents. Key 14 equals key
    /// 13 with 18 appended, so a change meant for both has to be made twice.
    /// </summary>
    public static Dictionary<int, List<int>> BuildingsMatList = new Dictionary<int, List<int>>
    {
        {
            0, new List<int>()
            {
                37,141,28
            }
        },
        {
            1, new List<int>()
            {
                139, 24, 321, 5
            }
        },
        {
            2, new List<int>()
            {
                102, 321, 194
            }
        },
        {
            3, new List<int>()
            {
                194,5,139,28
            }
        },
        {
            4, new List<int>()
            {
                21,18,26
            }
        },
        {
            5, new List<int>()
            {
                28,26, 194, 139,18
            }
        },
        {
            6, new List<int>()
            {
                37,141,28
            }
        },
        {
            7, new List<int>()
            {
                1,102,23
            }
        },
        {
            8, new List<int>()
            {
                194,38,18
            }
        },
        {
            9, new List<int>()
            {
                139, 5,18
            }
        },
        {
            10, new List<int>()
            {
                1,5,139,194,21
            }
        },
        {
            11, new List<int>()
            {
                139, 18
            }
        },
        {
            12, new List<int>()
            {
                139, 5, 18, 23
            }
        },
        {
            13, new List<int>()
            {
                23,194,139
            }
        },
        {
            14, new List<int>()
            {
                23,194,139,18
            }
        },
        {
            15, new List<int>()
            {
                1, 21, 18, 194,26
            }
        },
        {
            16, new List<int>()
            {
                1,194,26
            }
        },
        {
            17, new List<int>()
            {
                1,21,194,23,139
            }
        },
        {
            18, new List<int>()
            {
                1,21,23,102
            }
        },
        {
            19, new List<int>()
            {
                1,194,28,24
            }
        },
        {
            20, new List<int>()
            {
                1,102,23,120
            }
        },
        {
            21, new List<int>()
            {
                1,21,18,194
            }
        },
        {
            22, new List<int>()
            {
                26,21,102,18,24,1
            }
        },
        {
            23, new List<int>()
            {
                1,24,26,139,102
            }
        }
    };

    /// <summary>
    /// Keys 0 through 23 are all present, with 2 to 5 values each. Keys 21 and 22 hold equal
    /// contents. The value 208 appears in this table only, at keys 8, 20, 21 and 22, and in none of
    /// the other two.
    /// </summary>
    public static Dictionary<int, List<int>> ThingsMatList = new Dictionary<int, List<int>>
    {
        {
            0, new List<int>()
            {
                18,139,102
            }
        },
        {
            1, new List<int>()
            {
                139, 1, 18, 26
            }
        },
        {
            2, new List<int>()
            {
                28, 18, 1, 141
            }
        },
        {
            3, new List<int>()
            {
                139, 18, 5
            }
        },
        {
            4, new List<int>()
            {
                23, 194, 102
            }
        },
        {
            5, new List<int>()
            {
                28,141,18
            }
        },
        {
            6, new List<int>()
            {
                21, 26, 24
            }
        },
        {
            7, new List<int>()
            {
                28,141,1
            }
        },
        {
            8, new List<int>()
            {
                1,208
            }
        },
        {
            9, new List<int>()
            {
                194,21
            }
        },
        {
            10, new List<int>()
            {
                26,18,24,139,113
            }
        },
        {
            11, new List<int>()
            {
                21, 18
            }
        },
        {
            12, new List<int>()
            {
                24, 23
            }
        },
        {
            13, new List<int>()
            {
                24,139
            }
        },
        {
            14, new List<int>()
            {
                18,139,194
            }
        },
        {
            15, new List<int>()
            {
                21,194,26
            }
        },
        {
            16, new List<int>()
            {
                21,26
            }
        },
        {
            17, new List<int>()
            {
                28,1,21,120
            }
        },
        {
            18, new List<int>()
            {
                194, 26
            }
        },
        {
            19, new List<int>()
            {
                194, 1, 26
            }
        },
        {
            20, new List<int>()
            {
                194,26,208
            }
        },
        {
            21, new List<int>()
            {
                1,194,208
            }
        },
        {
            22, new List<int>()
            {
                1,194,208
            }
        },
        {
            23, new List<int>()
            {
                1, 21, 28, 26, 194
            }
        }
    };

}
