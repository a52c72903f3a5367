/*
 * Moves one picked brick at a time and decides whether to snap or drop it. PickUp stores the grab
 * point in the brick's local space and loads connectionTester with the brick's female nodes and
 * orientation. It also builds a trigger clone for CollisionChecker. Each UpdatePickedBrick call
 * moves the brick toward a point above the ray hit and asks ConnectionManager for candidate pairs.
 * Pairs the checker reports as collided or unchecked are dropped, and the first remaining one is
 * kept as lastPair. Drop snaps when lastPair is set and drops otherwise, then destroys the clone.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace BuildingSystem
{
    public class Picker : SingletonMonoManager<Picker>
    {
        public Brick pickedBrick;

        /// <summary>
        /// The grab point in the picked brick's local space. CalculateTargetPosition keeps this
        /// point under the ray and adds its y to the lift height.
        /// </summary>
        public Vector3 localPoint;

        public float pickupHeight;

        /// <summary>
        /// ConnectionPair.Empty means there is no snap target. It decides both the branch Drop
        /// takes and whether UpdatePickedBrick eases the brick or sets its position directly.
        /// </summary>
        private ConnectionPair lastPair;

        private HashSet<ConnectionPair> failedPairCache;
        private HashSet<ConnectionPair> validPairCache;

        public float rotationSpeed = 5f;
        public float moveSpeed = 10f;

        /// <summary>
        /// Stored by UpdatePickedBrick before either CalculateTargetPosition call, which reads it.
        /// </summary>
        private RaycastInfo raycastInfo;

        /// <summary>
        /// A trigger-collider clone built on each pickup and destroyed on Drop.
        /// </summary>
        private Brick collisionTester;
        private CollisionChecker collisionChecker;

        /// <summary>
        /// Carries the picked brick's female nodes and orientation. It is placed straight at the
        /// target each update, so the candidate search uses where the brick is heading, not its
        /// eased position.
        /// </summary>
        private Connectable connectionTester;

        public static event Action<Brick> OnBrickSnapped;
        public static event Action<Brick> OnBrickPickedup;
        public static event Action<Brick> OnBrickDropped;

        void Awake()
        {
            failedPairCache = new HashSet<ConnectionPair>();

            collisionChecker = gameObject.AddComponent<CollisionChecker>();
            // Created once and reused for every pickup.
            connectionTester = new GameObject("ConnectionTester").AddComponent<Connectable>();
            connectionTester.Init();
        }

        public void PickUp(Brick pickedBrick, Vector3 point)
        {
            // Picking the same brick again returns here, so the clone is not rebuilt.
            if (!pickedBrick.pickable || this.pickedBrick == pickedBrick)
            {
                return;
            }
            this.pickedBrick = pickedBrick;
            localPoint = pickedBrick.transform.worldToLocalMatrix.MultiplyPoint(point);

            // brick picked up logic
            pickedBrick.OnPickedUp();


            // Only female nodes take part in the connection search.
            connectionTester.nodes = pickedBrick.GetAllNodes(Node.Type.Female);
            connectionTester.perferedUp = pickedBrick.perferedUp;
            connectionTester.perferedForward = pickedBrick.perferedForward;
            connectionTester.transform.rotation = Quaternion.LookRotation(connectionTester.perferedForward, connectionTester.perferedUp);

            // whenever a new brick has been picked up, refresh connection cannel
            ConnectionManager.Instance.UpdateConnections();

            collisionTester = pickedBrick.DeepCloneHierarchy(new BrickConfig()
            {
                addCollider = true
            });

            collisionTester.SetIsTrigger(true);
            collisionTester.perferedForward = pickedBrick.perferedForward;
            collisionTester.perferedUp = pickedBrick.perferedUp;

            // Unity raises trigger events only when one side has a Rigidbody. Being kinematic with
            // no gravity keeps physics from moving the clone.
            Rigidbody rb = collisionTester.gameObject.AddComponent<Rigidbody>();

            rb.isKinematic = true;
            rb.useGravity = false;


            // Clears any snap target left over from the previous drag.
            lastPair = ConnectionPair.Empty;
            collisionChecker.Clear();
            collisionChecker.SetCollisionTester(collisionTester);

            if (OnBrickPickedup != null)
            {
                OnBrickPickedup(pickedBrick);
            }

        }

        public void Drop()
        {
            if (pickedBrick == null)
            {
                return;
            }

            if (lastPair != ConnectionPair.Empty)  //if  lastPair is not null      
            {
                Debug.Log("[Picker]  Drop ---- this.lastPair != ConnectionPair.Empty   !!!!!!!!!!!!! ");
                SnapBrick();
            }
            else
            {
                DropBrick();
            }
            // Cleared only after SnapBrick or DropBrick, since both read pickedBrick.
            pickedBrick = null;

            // clean up 
            Destroy(collisionTester.gameObject);
            collisionChecker.SetCollisionTester(null);


        }

        private void SnapBrick()
        {
            Brick connected = lastPair.staticNode.host as Brick;

            // Applies the final rotation at once; during the drag it was only being slerped toward
            // it.
            pickedBrick.transform.rotation = Quaternion.LookRotation(pickedBrick.perferedForward, pickedBrick.perferedUp);


            pickedBrick.OnSnappedToBrick(connected);
            pickedBrick.Connect(connected);


            if (OnBrickSnapped != null)
            {
                Debug.Log("[Picker]  SnapBrick!!!!   Picker.OnBrickSnapped!!!!");
                OnBrickSnapped(pickedBrick);
            }
        }

        private void DropBrick()
        {
            pickedBrick.OnDropped();

            if (OnBrickDropped != null)
            {
                OnBrickDropped(pickedBrick);
            }
        }

        public void UpdatePickedBrick(RaycastInfo inputRaycastInfo)
        {
            if (pickedBrick == null)
            {
                return;
            }

            raycastInfo = inputRaycastInfo;

            Transform brickTransform = pickedBrick.transform;
            Quaternion targetRotation = Quaternion.LookRotation(pickedBrick.perferedForward, pickedBrick.perferedUp);
            // Turns a fraction of the remaining angle each frame; at 60 fps with rotationSpeed 5,
            // that is about 1/12 of it.
            brickTransform.localRotation = Quaternion.Slerp(brickTransform.localRotation, targetRotation, Time.deltaTime * rotationSpeed);

            // calculate position
            Vector3 targetPosition = CalculateTargetPosition(pickedBrick.transform);

            Vector3 distance = targetPosition - brickTransform.position;


            // set correct position transform
            connectionTester.transform.position = CalculateTargetPosition(connectionTester.transform);

            // With no pair the brick eases in: moveSpeed 10 at 60 fps covers about 1/6 of the
            // remaining distance per frame. With a pair it jumps to the target before the snap
            // offset below is applied.
            if (lastPair == ConnectionPair.Empty)
            {
                brickTransform.position += distance * Time.deltaTime * moveSpeed;
            }
            else
            {
                brickTransform.position = targetPosition;
            }


            // refresh connection cannel
            List<ScreenNode> femaleNodes = connectionTester.GetAllScreenNodes(Node.Type.Female);
            List<ConnectionPair> candidates = ConnectionManager.Instance.LookForConnection(femaleNodes);
            DebugInfo.SetText("Candidates: ", candidates.Count);

            //将和collisionTester 冲突的简历连线匹配清理出去
            candidates = FilterCollidedCandidates(candidates, targetRotation);
            DebugInfo.SetText("passed", candidates.Count);

            if (candidates.Count > 0)
            {
                // Takes the first pair that survives, in whatever order LookForConnection returned
                // them.
                lastPair = candidates[0];

                if (Config.Instance.drawNode)
                {
                    Drawer.DrawPoint(lastPair.staticNode.screenPosition, Color.green, 10f);
                    Drawer.DrawPoint(lastPair.pickedNode.screenPosition, Color.magenta, 10f);
                }

                AlignBrickToNode(pickedBrick, lastPair);
                // After turning to the static node's normal, the pair's world offset lines the two
                // nodes up.
                pickedBrick.transform.position += lastPair.CalculateWorldOffset(pickedBrick.transform);
            }
            else
            {
                lastPair = ConnectionPair.Empty;
            }
        }

        // calculate transform between detected surface and this object
        private Vector3 CalculateTargetPosition(Transform transform)
        {
            // The world position of the grab point under the given transform. The same target is
            // worked out for both the brick and connectionTester.
            Vector3 staticPoint = transform.localToWorldMatrix.MultiplyPoint(localPoint);

            // 因为射线检测单纯穿过box不会给我们碰撞点，所以需要计算一个没检测到的
            Vector3 hitPoint = raycastInfo.hit.point;                  // search for collided stativ point
            Vector3 rayOrigin = raycastInfo.ray.origin;               // search for direct of the ray
            Vector3 rayOffset = rayOrigin - hitPoint;                // search for diretion between camera and static brick

            // Steps back along the ray toward its origin, scaled so the vertical part equals
            // pickupHeight + localPoint.y. For example, a normalized y of 0.5 with a total of 1.5
            // gives a length of 3 and a rise of 1.5.
            Vector3 displacement = rayOffset.normalized * ((pickupHeight + localPoint.y) / rayOffset.normalized.y);

            // Shallow rays have a small y and would give a huge step, so its length is capped at
            // 10.
            displacement = Vector3.ClampMagnitude(displacement, 10f);

            // Subtracts the grab point's offset so that the grab point, not the pivot, lands on
            // the lifted hit point.
            Vector3 targetPosition = hitPoint + displacement + (transform.position - staticPoint);

            if (Config.Instance.drawNode)
            {
                Drawer.DrawPoint(staticPoint, Color.red, 10f);
            }

            return targetPosition;
        }


        /// <summary>
        /// Changes and returns the list it is given. A pair survives only if the checker has listed
        /// it in checkedPairs and not in collidedPairs.
        /// </summary>
        private List<ConnectionPair> FilterCollidedCandidates(List<ConnectionPair> pairs, Quaternion targetRotation)
        {
            collisionChecker.SetTransform(pickedBrick.transform.position, targetRotation);
            collisionChecker.Submit(pairs);

            for (int i = pairs.Count - 1; i >= 0; i--)
            {
                if (collisionChecker.collidedPairs.Contains(pairs[i]) || !collisionChecker.checkedPairs.Contains(pairs[i]))
                {
                    pairs.RemoveAt(i);
                }
            }

            return pairs;
        }

        public void RotateBrick()
        {
            if (pickedBrick == null)
            {
                return;
            }
            // Crossing forward with up turns forward a quarter turn about up; forward (0,0,1) with
            // up (0,1,0) becomes (-1,0,0).
            pickedBrick.perferedForward = Vector3.Cross(pickedBrick.perferedForward, pickedBrick.perferedUp);
            collisionTester.perferedForward = Vector3.Cross(collisionTester.perferedForward, collisionTester.perferedUp);
            connectionTester.perferedForward = Vector3.Cross(connectionTester.perferedForward, collisionTester.perferedUp);
            connectionTester.transform.rotation = Quaternion.LookRotation(connectionTester.perferedForward, connectionTester.perferedUp);

            // Past collision results are for the old orientation, so they are discarded.
            collisionChecker.Clear();
        }








        /// <summary>
        /// Like AlignBrickToNode, but it also applies the preferred rotation at once.
        /// </summary>
        public void AlignBrickToNodeNow(Brick brick, ConnectionPair pair)
        {
            AlignBrickToNode(brick, pair);
            brick.transform.rotation = Quaternion.LookRotation(brick.perferedForward, brick.perferedUp);
        }

        public void AlignBrickToNode(Brick brick, ConnectionPair pair)
        {
            // The static node's Up direction, turned into world space by its host's transform.
            Vector3 normal = pair.staticNode.host.transform.TransformDirection(pair.staticNode.node.Up);
            brick.ChangeOrientation(normal);
        }
    }
}
