/*
 * Orders bricks by the min.y of the bounds from GeneralUtilities.GetAABounds, so an ascending sort
 * puts the lowest bricks first.
 */
using System.Collections.Generic;
using UnityEngine;

public class BrickCompare : IComparer<GameObject>
{
    public int Compare(GameObject brick1, GameObject brick2)
    {
        var bound1 = GeneralUtilities.GetAABounds(brick1);
        var bound2 = GeneralUtilities.GetAABounds(brick2);

        return bound1.min.y.CompareTo(bound2.min.y);
    }
}
