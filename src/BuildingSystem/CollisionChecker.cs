/*
 * Tests candidate connection poses for a picked brick one at a time, spreading the work over
 * frames. Submit queues new pairs and skips any already seen since the last Clear. Each Update
 * waits for the CollisionTester to report completed, then files that report under the pair
 * currently posed. It then moves the brick to the next pair's pose, starting from the base
 * transform given by SetTransform. SetTransform and SetCollisionTester must be called before poses
 * are useful, and results build up in checkedPairs and collidedPairs until Clear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BuildingSystem
{
    public class CollisionChecker : MonoBehaviour
    {
        public Brick brick;
        public CollisionTester tester;

        /// <summary>
        /// Pending pairs; the top one is the next pose to test.
        /// </summary>
        public Stack<ConnectionPair> testStack;
        public ConnectionPair currentPair;
        /// <summary>
        /// Every pair submitted since the last Clear, used to reject duplicates; it is not emptied
        /// as pairs are tested.
        /// </summary>
        public List<ConnectionPair> allPairs;
        public List<ConnectionPair> checkedPairs;
        public List<ConnectionPair> collidedPairs;

        Vector3 position;
        Quaternion rotation;

        void Awake()
        {
            testStack = new Stack<ConnectionPair>();
            collidedPairs = new List<ConnectionPair>();
            allPairs = new List<ConnectionPair>();
            checkedPairs = new List<ConnectionPair>();
        }

        public void Clear()
        {
            testStack.Clear();
            collidedPairs.Clear();
            allPairs.Clear();
            checkedPairs.Clear();
        }

        public void SetTransform(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        public void SetCollisionTester(Brick brick)
        {
            this.brick = brick;
            // A null brick leaves the tester as it was, and Update then does nothing past its
            // debug text.
            if (brick != null)
                tester = brick.gameObject.AddComponent<CollisionTester>();
        }

        public void Submit(List<ConnectionPair> pairs)
        {
            // Walking backwards pushes the first pair last, so it is popped first and the batch is
            // tested in list order. Example: [A, B, C] pushes C, B, A and pops A first.
            for (int i = pairs.Count - 1; i >= 0; i--)
            {
                ConnectionPair pair = pairs[i];
                if (!allPairs.Contains(pair))
                {
                    allPairs.Add(pair);
                    testStack.Push(pair);
                }
            }
        }

        void Update()
        {
            DebugInfo.SetText("CollisionQueue", testStack.Count);
            DebugInfo.SetText("CheckedPair", allPairs.Count);
            DebugInfo.SetText("Collided", collidedPairs.Count);

            if (brick == null)
            {
                return;
            }
            if (Config.Instance.drawCollision)
            {
                brick.DrawAllCollider();
            }

            // The tester result belongs to the pose set on an earlier frame, so nothing moves
            // until it has finished.
            if (!tester.completed)
            {
                return;
            }

            if (tester.hasCollided && currentPair != ConnectionPair.Empty)
            {
                collidedPairs.Add(currentPair);
            }

            // ConnectionPair.Empty marks that no pose is under test, and it is not counted as
            // checked or collided.
            if (currentPair != ConnectionPair.Empty)
            {
                checkedPairs.Add(currentPair);
            }

            // Reset before posing the next pair so a stale hit is not carried over to it.
            tester.hasCollided = false;
            tester.completed = false;

            // With nothing left to test, the connected colliders are switched off again; they stay
            // on only while poses are being tested. The last pair is recorded once: later reports
            // belong to no new pose.
            if (testStack.Count == 0)
            {
                brick.SetConnectedColliderActive(false);
                currentPair = ConnectionPair.Empty;
                return;
            }
            else
            {
                brick.SetConnectedColliderActive(true);
            }


            currentPair = testStack.Pop();
            if (currentPair.staticNode == null || currentPair.pickedNode == null)
            {
                Debug.LogError("null node");
            }
            // Every pose starts from the same base transform, so offsets from earlier pairs do not
            // build up.
            brick.transform.position = position;
            brick.transform.rotation = rotation;

            Picker.Instance.AlignBrickToNodeNow(brick, currentPair);
            brick.transform.position += currentPair.CalculateWorldOffset(brick.transform);
        }
    }
}
