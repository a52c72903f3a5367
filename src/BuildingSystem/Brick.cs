/*
 * Brick is a connectable building piece. Init reads its design id from the GameObject name and
 * pulls connection nodes and collider boxes from the cached BrickType. As the BrickConfig asks, it
 * also strips decoration children, gathers renderers, and adds stud logos, colliders and a
 * Rigidbody. The pick-up, drop and snap handlers move the piece between held, free-falling and
 * attached-to-another-brick states by changing kinematics, parenting and colliders. Colour is
 * applied through one MaterialPropertyBlock per call on the gathered renderers. Ghosts walk the
 * connection graph, while deep clones walk the transform hierarchy.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace BuildingSystem
{
    public class Brick : Connectable
    {
        /// <summary>
        /// Hides the inherited Component.rigidbody; it stays null unless Init or OnPickedUp adds
        /// one, and OnSnappedToBrick destroys it.
        /// </summary>
        new Rigidbody rigidbody;
        /// <summary>
        /// Set on the first Init so that later calls, including the one from Start, return at once.
        /// </summary>
        bool initialized = false;

        public int materialID = 1;
        public bool pickable = true;
        public BrickLoader.Custom2DField[] fields;

        public BrickType brickType { get; private set; }

        public Renderer[] renderers { get; private set; }

        void Start()
        {
            // A spawner or Clone has usually called Init already with its own config, so this call
            // is then a no-op; fields is still copied from the brick type.
            Init();
            fields = brickType.custom2DFields;
        }

        public void Init()
        {
            Init(BrickConfig.Default);
        }

        public void Init(BrickConfig config)
        {
            if (initialized)
            {
                return;
            }

            // The GameObject name must parse as an int, so callers rename the object to the design
            // id before Init; a non-numeric name throws in int.Parse.
            initialized = true;

            // use the object name to find design id
            brickType = BrickLoader.GetBrickType(int.Parse(name));
            // Assigns the same list object that the cached BrickType holds for this design.
            nodes = brickType.connectionPoints;

            if (config.addRenderer)
            {
                // Decoration children are removed first; Destroy defers removal to the end of the
                // frame, so they still appear in the child loop of LinkRendererReference.
                DestroyDecoration();
                LinkRendererReference();
                ResetColor();
            }

            if (config.addStudLogo)
            {
                gameObject.AddComponent<StudAdder>();
            }

            if (config.addCollider)
            {
                brickType.AddCollider(gameObject, false);
            }

            // Non-pickable bricks get no Rigidbody and are registered as static connectables
            // instead; a static GameObject's Rigidbody is made kinematic so physics never moves
            // it.
            if (pickable && config.addRigidBody)
            {
                rigidbody = gameObject.AddComponent<Rigidbody>();
                if(gameObject.isStatic)
                {
                    rigidbody.isKinematic = true;
                }
            }

            if (!pickable)
            {
                ConnectionManager.Instance.AddStaticConnectable(this);
            }

            // Base initialisation runs last, after nodes has been set from the brick type.
            base.Init();
        }

        public void Rotate()
        {
            // 互相垂直的两个向量叉乘得到另一个垂直于这两个向量的向量
            perferedForward = Vector3.Cross(perferedForward, perferedUp);
            // Example: forward (0,0,1) and up (0,1,0) give Cross = (-1,0,0), a quarter turn about
            // up; four calls bring the brick back to its starting facing.
            transform.rotation = Quaternion.LookRotation(perferedForward, perferedUp);
        }

        public void ResetColor()
        {
            SetColor(LEGOColors.GetColor(materialID));
        }

        public void ResetHierarchyColors()
        {
            var bricks = gameObject.GetComponentsInChildren<Brick>();
            foreach (var brick in bricks)
            {
                brick.ResetColor();
            }
        }

        public void SetHierarchyColor(Color color)
        {
            var bricks = gameObject.GetComponentsInChildren<Brick>();
            foreach (var brick in bricks)
            {
                brick.SetColor(color);
            }
        }

        public void SetColor(Color color)
        {
            // A property block overrides _Color per renderer without creating material instances;
            // the same block is set on every renderer.
            var block = new MaterialPropertyBlock();
            block.SetColor("_Color", color);

            // renderers is filled only by LinkRendererReference, which Init runs when
            // config.addRenderer is set.
            foreach (var r in renderers)
            {
                r.SetPropertyBlock(block);
            }
        }

        /// <summary>
        /// Collects the Renderer of each direct child whose name contains "Material"
        /// (case-sensitive, anywhere in the name), plus the brick's own Renderer; deeper
        /// descendants are not searched.
        /// </summary>
        void LinkRendererReference()
        {
            var allRenderers = new List<Renderer>();
            Regex materialDetection = new Regex("Material");

            foreach (Transform child in transform)
            {
                if (materialDetection.Match(child.name).Success)
                {
                    allRenderers.Add(child.GetComponent<Renderer>());
                }
            }

            var myRenderer = GetComponent<Renderer>();
            if (myRenderer != null)
            {
                allRenderers.Add(myRenderer);
            }

            this.renderers = allRenderers.ToArray();
        }

        void DestroyDecoration()
        {
            Regex decorationDetection = new Regex("Decoration");

            foreach (Transform child in transform)
            {
                if (decorationDetection.Match(child.name).Success)
                {
                    Destroy(child.gameObject);
                }
            }
        }

        /// <summary>
        /// Held bricks are made kinematic so physics stops moving them; the whole connected
        /// hierarchy is detached and its colliders switched off, and then the brick becomes a root
        /// with no parent.
        /// </summary>
        public void OnPickedUp()
        {
            if (rigidbody == null)
            {
                rigidbody = gameObject.AddComponent<Rigidbody>();
            }
            rigidbody.isKinematic = true;

            var connectables = DisconnectHierarchy();
            foreach (var connectable in connectables)
            {
                connectable.SetColliderActive(false);
            }

            isRoot = true;
            transform.SetParent(null);
        }

        public void OnDropped()
        {
            // Distance is measured from the world origin; past Config's despawnDistance the brick
            // is replaced by a fresh one from the spawner.
            var distance = Vector3.Distance(transform.position, Vector3.zero);
            if (distance > Config.Instance.despawnDistance)
            {
                Respawn();
            }

            rigidbody.isKinematic = false;
            rigidbody.useGravity = true;
            SetConnectedColliderActive(true);
        }

        public void OnSnappedToBrick(Brick other)
        {
            // Without its own Rigidbody, the brick moves with the parent transform it is attached
            // to below.
            Destroy(rigidbody);
            isRoot = false;
            SetConnectedColliderActive(true);
            transform.SetParent(other.transform);
        }

        /// <summary>
        /// The replacement keeps the design and material but gets a new random position and
        /// rotation from BrickSpawner.SpawnBrick.
        /// </summary>
        public void Respawn()
        {
            BrickManager.UnregisterBrick(this);
            Destroy(gameObject);
            BrickSpawner.Instance.SpawnBrick(brickType.designID, materialID);
        }

        public GameObject CreateGhost()
        {
            var parent = new GameObject("Ghost");
            parent.transform.position = transform.position;
            parent.transform.localRotation = transform.localRotation;

            CreateGhost(parent, new List<Connectable>());
            return parent;
        }

        /// <summary>
        /// The closed list guards against cycles in the connection graph. Each brick adds one ghost
        /// model at its world pose under parent, then recurses into connected Bricks; non-Brick
        /// connectables are skipped.
        /// </summary>
        public GameObject CreateGhost(GameObject parent, List<Connectable> closed)
        {
            if (closed.Contains(this))
            {
                return parent;
            }

            closed.Add(this);

            // Ghosts are bare models from LoadBrickModel; no Brick component, collider or
            // rigidbody is added here.
            var ghost = BrickSpawner.LoadBrickModel(brickType, materialID);

            ghost.transform.SetParent(parent.transform, false);

            ghost.transform.position = transform.position;
            ghost.transform.rotation = transform.rotation;

            foreach (var c in connectedObjects)
            {
                var brick = c as Brick;
                if (brick == null)
                {
                    continue;
                }

                brick.CreateGhost(parent, closed);
            }

            return parent;
        }

        public Brick DeepCloneHierarchy()
        {
            return DeepCloneHierarchy(BrickConfig.Default);
        }

        /// <summary>
        /// Follows transform children that carry a Brick, not the connection graph; each cloned
        /// child is reparented under its cloned parent and connected to it, recursing depth-first.
        /// </summary>
        public Brick DeepCloneHierarchy(BrickConfig config)
        {
            var clonedRoot = Clone(config);

            foreach (Transform child in transform)
            {
                var childBrick = child.GetComponent<Brick>();
                if (childBrick == null) continue;

                var clonedChild = childBrick.DeepCloneHierarchy(config);
                clonedChild.transform.SetParent(clonedRoot.transform);
                clonedChild.Connect(clonedRoot);
            }

            return clonedRoot;
        }

        Brick Clone(BrickConfig config)
        {
            // Without a renderer the object is empty and named by design id; the name is then
            // overwritten with this brick's name, which Init parses the same way.
            GameObject go;
            if (config.addRenderer)
            {
                go = BrickSpawner.LoadBrickModel(brickType, materialID);
            }
            else
            {
                go = new GameObject(brickType.designID.ToString());
            }
            go.transform.position = transform.position;
            go.transform.rotation = transform.rotation;
            go.name = name;
            var brick = go.AddComponent<Brick>();
            brick.materialID = materialID;
            brick.Init(config);

            return brick;
        }

        /// <summary>
        /// Applies to every collider under the brick, including those of child bricks.
        /// </summary>
        public void SetIsTrigger(bool isTrigger)
        {
            foreach (var collider in GetComponentsInChildren<Collider>())
            {
                collider.isTrigger = isTrigger;
            }
        }

        public void SetVisible(bool isVisible)
        {
            var renderers = GetComponentsInChildren<Renderer>();
            foreach(var renderer in renderers)
            {
                renderer.enabled = isVisible;
            }
        }
    }
}
