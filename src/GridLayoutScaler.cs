using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Resizes a GridLayoutGroup's cells whenever the rect dimensions change, using the parent's size,
/// the spacing, the padding and the constraint count. The cells fill the fixed axis, and the other
/// axis is that size times aspectRatio.
/// </summary>
public class GridLayoutScaler : MonoBehaviour
{
    [SerializeField]
    private float aspectRatio;

    private GridLayoutGroup gridLayoutGroup;

    private RectTransform rect;

    void Start()
    {
        gridLayoutGroup = GetComponent<GridLayoutGroup>();
        // Cell size is derived from the parent's rect, not from this object's rect.
        rect = transform.parent.GetComponent<RectTransform>();
    }

    void OnRectTransformDimensionsChange()
    {
        // The dimension callback can fire before Start assigns these fields, so it does nothing
        // until both are set.
        if (gridLayoutGroup != null && rect != null)
        {
            float spacingX = gridLayoutGroup.spacing.x;
            float spacingY = gridLayoutGroup.spacing.y;
            float objectSize = 0;
            RectOffset padding = gridLayoutGroup.padding;

            int constraintCount = gridLayoutGroup.constraintCount;
            bool isCellSizeSquare = false;

            switch (gridLayoutGroup.constraint)
            {
                case GridLayoutGroup.Constraint.Flexible:
                    // With a Flexible constraint objectSize stays 0, so the cell size below
                    // becomes (0, 0).
                    break;
                case GridLayoutGroup.Constraint.FixedColumnCount:
                    // The available width, minus gaps and horizontal padding, is split among the
                    // columns. For example, width 500, 3 columns, spacing 10 and padding 20+20
                    // give (500 - 20 - 40) / 3 ≈ 146.7.
                    objectSize = (rect.rect.size.x - (constraintCount - 1) * spacingX - (padding.left + padding.right)) / constraintCount;
                    isCellSizeSquare = true;
                    break;
                case GridLayoutGroup.Constraint.FixedRowCount:
                    // The height is split among the rows in the same way, using vertical spacing
                    // and padding.
                    objectSize = (rect.rect.size.y - (constraintCount - 1) * spacingY - (padding.top + padding.bottom)) / constraintCount;
                    break;
                default:
                    break;
            }

            float ratioedSize = objectSize * aspectRatio;

            if (isCellSizeSquare)
            {
                // In the fixed-column case, objectSize is the width and ratioedSize is the height.
                gridLayoutGroup.cellSize = new Vector2(objectSize, ratioedSize);
            }
            else
            {
                // In the fixed-row case, objectSize is the height and the width is scaled by
                // aspectRatio.
                gridLayoutGroup.cellSize = new Vector2(ratioedSize, objectSize);
            }
        }
    }
}
