/*
 * Adds a logo quad above every stud node of the brick type named by the object's name, placing
 * each quad in the brick's frame and parenting it to the brick.
 */
using UnityEngine;
using BuildingSystem;

public class StudAdder : MonoBehaviour {

    void Start()
    {
		// The object's name must parse as an integer brick id, or int.Parse throws.
		ApplyLogoTextureToStudsOnBrick(gameObject, gameObject.name);
    }

    public static void ApplyLogoTextureToStudsOnBrick(GameObject brick, string brickId)
    {
        BrickType brickType = BrickLoader.GetBrickType(int.Parse(brickId));

        foreach(var field in brickType.custom2DFields)
        {
            foreach(Node node in field.nodes)
            {
                if (node.nodeType == Node.NodeType.Stud ||
                    node.nodeType == Node.NodeType.VStud)
                {
                    GameObject logo = GameObject.CreatePrimitive(PrimitiveType.Quad);
                    logo.name = "StudLogo";
                    // The quad's collider is removed so logos do not take part in physics or
                    // raycasts.
                    DestroyImmediate(logo.GetComponent<Collider>());
                    // The node position is converted to world space, then lifted 0.18 units along
                    // the node's up direction after rotation by the brick.
                    logo.transform.position = 
                        brick.transform.TransformPoint(node.Position) + 
                        brick.transform.rotation * (node.Up * 0.18f);
                    // The quad faces along -node.Up, so its visible side points out along the
                    // stud's up direction.
                    logo.transform.rotation = brick.transform.rotation * 
                        Quaternion.LookRotation(-node.Up); 
                    // Parenting after world placement keeps the position; the scale set next is
                    // therefore relative to the brick.
                    logo.transform.parent = brick.transform;
                    logo.transform.localScale = new Vector3(0.4f, 0.4f, 1);

                    Material mat = Resources.Load<Material>("StudLogo");

                    logo.GetComponent<MeshRenderer>().sharedMaterial = mat;
                }
            }
        }
    }
}
