/*
 * Enumerates JSON node kinds, numbered 1 to 7 with None last.
 */
using System;

namespace Umeng
{
    public enum JSONNodeType
    {
        Array = 1,
        Object = 2,
        String = 3,
        Number = 4,
        NullValue = 5,
        Boolean = 6,
        None = 7,
    }
}
