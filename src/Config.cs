/*
 * A scene singleton holding debug-draw flags, colours and distance limits for the building code.
 * Awake scales despawnTrigger to twice despawnDistance on each axis, so 100 gives a uniform scale
 * of 200. ToggleDrawNode switches DebugInfo along with drawNode. ToggleDrawHierarchy resets brick
 * colours when turning off and paints them white when turning on.
 */
using UnityEngine;
using BuildingSystem;

public class Config : SingletonMonoManager<Config>
{
    [Header("debug draw")]
    public bool drawNode;
    public bool drawCollision;
    public bool drawBrickHierarchy;

    public Color unrootedColor;
    public Color rootedColor;

    public Color deselectedColor;
    public Color selectedColor;

    public Color rootColor;

    [Header("ConnectionPair")]
    public Color potentialPairColor;

    [Header("Reference")]
    public Collider despawnTrigger;
    public float rotationBrickTouchThreshold = 0.2f;
    public float despawnDistance = 100f;
    public float brickPickDistance = 100f;

    public float occulusionThreshold = 0.3f;

    void Awake()
    {
        float length = despawnDistance * 2;
        despawnTrigger.transform.localScale = new Vector3(length, length, length);
    }

    public void ToggleDrawNode()
    {
        drawNode = !drawNode;
        DebugInfo.Instance.enabled = drawNode;
    }

    public void ToggleDrawHierarchy()
    {
        if (drawBrickHierarchy)
        {
            BrickManager.Instance.ResetAllBrickColor();
        }
        else
        {
            BrickManager.Instance.SetAllBrickColor(Color.white);
        }

        drawBrickHierarchy = !drawBrickHierarchy;
    }
}
