/*
 * Keeps each building piece's links to touching pieces and records which of its nodes are taken.
 * connectedObjects is a two-way adjacency list, and most walks over it (collider toggling,
 * collision checks, node gathering, drawing) carry a closed list so each piece in a connected
 * group is visited once. A node counts as occupied when it sits within a squared distance of 0.1
 * of a node on a linked piece. Connect and ParseConnection set this, and DisconnectHierarchy frees
 * it again. Init must run before any other member, since it creates the collections and caches the
 * child colliders.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BuildingSystem
{
    public class Connectable : MonoBehaviour
    {
        [HideInInspector]
        public Vector3 perferedForward = Vector3.forward;

        [HideInInspector]
        public Vector3 perferedUp = Vector3.up;

        /// <summary>
        /// A piece whose GameObject is static becomes a root in Init; roots anchor groups when
        /// deciding which side to split off.
        /// </summary>
        public bool isRoot { get; protected set; }
        public List<Connectable> connectedObjects;

        /// <summary>
        /// Nodes already joined to a node of another piece; GetScreenNodes leaves them out, so they
        /// are not offered for new connections.
        /// </summary>
        public HashSet<Node> occupiedNodes;

        public List<Node> nodes;

        protected Collider[] colliders;

        public void Init()
        {
            occupiedNodes = new HashSet<Node>();

            connectedObjects = new List<Connectable>();

            colliders = GetComponentsInChildren<Collider>();

            if (gameObject.isStatic)
            {
                isRoot = true;
            }
        }

        /// <summary>
        /// Links both ways, then re-scans node positions, which can also add links to other pieces
        /// whose nodes now coincide.
        /// </summary>
        public void Connect(Connectable connectable)
        {
            if (!connectedObjects.Contains(connectable))
            {
                connectedObjects.Add(connectable);
                if (!connectable.connectedObjects.Contains(this))
                {
                    connectable.connectedObjects.Add(this);
                }
            }
            ParseConnection();
        }

        public void Disconnect(Connectable connectable)
        {
            if (connectedObjects.Contains(connectable))
            {
                connectedObjects.Remove(connectable);
            }
            if (connectable.connectedObjects.Contains(this))
            {
                connectable.connectedObjects.Remove(this);
            }
        }

        public Connectable[] DisconnectHierarchy()
        {
            // Includes this piece and every piece parented under it.
            Connectable[] connectables = GetComponentsInChildren<Connectable>();
            foreach (Connectable connectable in connectables)
            {
                // Nodes are freed while the links still exist, since ReopenAllNode only looks at
                // current neighbours. Only links to pieces outside the set are then cut, so the
                // hierarchy stays joined internally.
                connectable.ReopenAllNode();
                connectable.Disconnect(connectables);
            }
            return connectables;
        }

        public void Disconnect(Connectable[] exceptions)
        {
            // Copied to an array because Disconnect removes from connectedObjects during the loop.
            Connectable[] disconnectable = connectedObjects.ToArray();
            foreach (Connectable connectable in disconnectable)
            {
                if (!exceptions.Contains(connectable))
                {
                    Disconnect(connectable);
                }
            }
        }

        /// <summary>
        /// Cuts this piece away from the neighbours chosen by GetRootedOrLargestConnectedObject and
        /// returns them; nodes are not reopened here.
        /// </summary>
        public List<Connectable> DisconnectRootOrLargestGroup()
        {
            List<Connectable> disconnectables = GetRootedOrLargestConnectedObject();

            foreach (Connectable connectable in disconnectables)
            {
                Disconnect(connectable);
            }

            return disconnectables;
        }

        /// <summary>
        /// Picks which neighbours to separate from. Each neighbour's branch is walked by
        /// CountConnectedBrick, and every branch that reaches a root is returned; if none does,
        /// only the neighbour with the largest branch is returned. Example: branches of 3 and 5
        /// pieces with no root give the 5-piece neighbour, but if the 3-piece branch reaches a
        /// root, only that neighbour is returned. With no neighbours the list is empty.
        /// </summary>
        public List<Connectable> GetRootedOrLargestConnectedObject()
        {
            List<Connectable> closed = new List<Connectable>();

            closed.Add(this);

            Connectable largestDisconnectable = null;
            List<Connectable> disconnectables = new List<Connectable>();

            int index = 0;
            int max = 0;
            // The closed list is shared across branches, so a piece reachable from two neighbours
            // is counted only in the first branch walked. A root never joins it, so every branch
            // that reaches a root is reported.
            foreach (Connectable connected in connectedObjects)
            {
                if (closed.Contains(connected))
                {
                    continue;
                }
                int count = CountConnectedBrick(connected, index++, closed);
                // A count of -1 never beats max, so a root branch is never taken as the largest.
                if (count > max)
                {
                    largestDisconnectable = connected;
                    max = count;
                }
                if (count == -1)//conect with root
                {
                    disconnectables.Add(connected);
                }
            }

            if (disconnectables.Count == 0 && largestDisconnectable != null)
            {
                disconnectables.Add(largestDisconnectable);
            }

            return disconnectables;
        }
        /// <summary>
        /// Depth-first count of the non-root pieces reachable from connectable, passed along as
        /// count. It returns -1 as soon as a root is met, and the break keeps that -1 from being
        /// overwritten by later neighbours.
        /// </summary>
        int CountConnectedBrick(Connectable connectable, int index, List<Connectable> closed, int count = 0)
        {
            if (closed.Contains(connectable))
            {
                return count;
            }

            if (connectable.isRoot)
            {
                return -1;
            }
            closed.Add(connectable);

            count++;

            foreach (Connectable connected in connectable.connectedObjects)
            {
                count = CountConnectedBrick(connected, index, closed, count);
                if (count == -1)
                {
                    break;
                }
            }

            return count;
        }

        public void ParseConnection()
        {
            // Each piece in this hierarchy takes a turn as root, and every piece reachable from
            // this one is checked against it.
            Connectable[] roots = GetComponentsInChildren<Connectable>();
            foreach (Connectable root in roots)
            {
                CloseNearConnection(root, new List<Connectable>());
            }
        }

        /// <summary>
        /// Walks the connected group from this piece and compares every visited piece other than
        /// root with root's nodes; closed stops cycles.
        /// </summary>
        void CloseNearConnection(Connectable root, List<Connectable> closed)
        {
            if (closed.Contains(this))
            {
                return;
            }
            closed.Add(this);
            if (this != root)
            {
                CloseNearConnection(root);
            }

            // Indexing by Count, rather than foreach, tolerates pieces being appended to a list
            // that is being walked, which CloseNearConnection(root) can do to root's list.
            for (int i = 0; i < connectedObjects.Count; i++)
            {
                connectedObjects[i].CloseNearConnection(root, closed);
            }
        }
        void CloseNearConnection(Connectable root)
        {
            foreach (Node origin in nodes)
            {
                Vector3 pos = transform.TransformPoint(origin.Position);
                foreach (Node match in root.nodes)
                {
                    Vector3 matchPos = root.transform.TransformPoint(match.Position);
                    float dist = (pos - matchPos).sqrMagnitude;
                    // A squared distance under 0.1, that is nodes closer than about 0.316 units,
                    // counts as the same spot.
                    if (dist < 0.1f)
                    {
                        if (!root.occupiedNodes.Contains(match))
                        {
                            root.occupiedNodes.Add(match);
                        }
                        if (!occupiedNodes.Contains(origin))
                        {
                            occupiedNodes.Add(origin);
                        }

                        if (!connectedObjects.Contains(root))
                        {
                            connectedObjects.Add(root);
                            if (!root.connectedObjects.Contains(this))
                            {
                                root.connectedObjects.Add(this);
                            }
                        }
                    }
                }
            }
        }

        void ReopenAllNode()
        {
            foreach (Connectable connected in connectedObjects)
            {
                ReopenNode(connected);
            }
        }
        /// <summary>
        /// Frees every pair of occupied nodes, one on each piece, that lie at the same spot; the
        /// arrays are snapshots, so the sets can be edited while looping.
        /// </summary>
        void ReopenNode(Connectable other)
        {
            Node[] local = occupiedNodes.ToArray();
            Node[] matches = other.occupiedNodes.ToArray();
            foreach (Node localOccupied in local)
            {
                Vector3 pos = transform.TransformPoint(localOccupied.Position);
                foreach (Node matchOccupied in matches)
                {
                    Vector3 matchPos = other.transform.TransformPoint(matchOccupied.Position);
                    float dist = (pos - matchPos).sqrMagnitude;
                    if (dist < 0.1f)//same
                    {
                        if (other.occupiedNodes.Contains(matchOccupied))
                        {
                            other.occupiedNodes.Remove(matchOccupied);
                        }
                        if (occupiedNodes.Contains(localOccupied))
                        {
                            occupiedNodes.Remove(localOccupied);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears occupied nodes across the whole connected group reached through links.
        /// </summary>
        void ClearAllOccupiedNodes(List<Connectable> closed = null)
        {
            if (closed == null)
            {
                closed = new List<Connectable>();
            }

            if (closed.Contains(this))
            {
                return;
            }

            closed.Add(this);
            occupiedNodes.Clear();

            foreach (Connectable connected in connectedObjects)
            {
                connected.ClearAllOccupiedNodes(closed);
            }
        }

        public void SetColliderActive(bool enabled)
        {
            foreach (Collider collider in colliders)
            {
                collider.enabled = enabled;
            }
        }
        /// <summary>
        /// Switches colliders on or off for this piece and everything linked to it, directly or
        /// not.
        /// </summary>
        public void SetConnectedColliderActive(bool enabled, List<Connectable> completed = null)
        {
            if(completed == null)
            {
                completed = new List<Connectable>();
            }
            if (completed.Contains(this))
            {
                return;
            }
            completed.Add(this);

            foreach (Collider collider in colliders)
            {
                collider.enabled = enabled;
            }
            foreach (Connectable connected in connectedObjects)
            {
                connected.SetConnectedColliderActive(enabled, completed);
            }
        }

        /// <summary>
        /// True if any piece in the group overlaps something on the Default layer. A piece that
        /// hits returns at once without walking its own neighbours, but the loop here still visits
        /// every neighbour rather than stopping at the first hit.
        /// </summary>
        public bool CheckAllCollision(List<Connectable> closed = null)
        {
            if (closed == null)
            {
                closed = new List<Connectable>();
            }
            if (closed.Contains(this))
            {
                return false;
            }
            closed.Add(this);

            if (CheckCollision())
            {
                return true;
            }

            bool ret = false;
            foreach (Connectable connected in connectedObjects)
            {
                if (connected.CheckAllCollision(closed))
                {
                    ret = true;
                }
            }
            return ret;
        }

        public bool CheckCollision()
        {
            int mask = LayerMask.GetMask("Default");
            bool ret = false;
            foreach (Collider collider in colliders)
            {
                // Each box takes its size from the collider's transform scale, shrunk to 99%, so a
                // box that only touches another at a face does not count as overlapping.
                bool hasCollided = Physics.CheckBox(collider.transform.position, collider.transform.localScale * 0.99f / 2,
                                                      collider.transform.rotation, mask);
                if (hasCollided)
                {
                    ret = true;
                }
                if (Config.Instance.drawCollision)
                {
                    // ret stays true after the first hit, so later colliders of the same piece are
                    // also drawn red.
                    BoxDrawer.Draw(collider.transform.position, collider.transform.localScale * 1.1f, collider.transform.rotation, ret ? Color.red : Color.green);
                }
            }
            return ret;
        }

        /// <summary>
        /// Gathers the group's open nodes and re-expresses each in this piece's local space, so all
        /// positions share one frame.
        /// </summary>
        public List<Node> GetAllNodes(Node.Type type)
        {
            List<Node> nodes = new List<Node>();
            foreach (var node in GetAllScreenNodes(type))
            {
                nodes.Add(node.node.Clone(node.host.transform, this.transform));
            }
            return nodes;
        }
        public List<ScreenNode> GetAllScreenNodes(Node.Type type)
        {
            List<Connectable> closed = new List<Connectable>();

            List<ScreenNode> screenNodes = new List<ScreenNode>();
            GetAllScreenNodes(type, screenNodes, closed);

            return screenNodes;
        }

        void GetAllScreenNodes(Node.Type type, List<ScreenNode> screenNodes, List<Connectable> closed)
        {
            if (closed.Contains(this))
            {
                return;
            }
            closed.Add(this);

            GetScreenNodes(type, screenNodes);

            foreach (Connectable connected in connectedObjects)
            {
                connected.GetAllScreenNodes(type, screenNodes, closed);
            }
        }

        void GetScreenNodes(Node.Type type, List<ScreenNode> screenNodes)
        {
            foreach (Node node in nodes)
            {
                if (node.type != type)
                {
                    continue;
                }
                // Occupied nodes are skipped, so only free nodes are offered as connection points.
                if (occupiedNodes.Contains(node))
                {
                    if (Config.Instance.drawNode)
                    {
                        Drawer.DrawPoint(transform.TransformPoint(node.Position), Color.cyan, 10f);
                    }
                    continue;
                }
                screenNodes.Add(new ScreenNode()
                {
                    node=node,
                    host=this,
                });
            }
        }

        /// <summary>
        /// Turns the preferred frame toward a new up. A side vector is taken as forward × up, and
        /// the new forward is up × that side vector. Example: forward (0,0,1) and up (0,1,0) give
        /// side (-1,0,0); a new up of (0,0,1) then gives forward (0,-1,0). If the new up lies along
        /// the side vector, forward is kept as it was.
        /// </summary>
        public void ChangeOrientation(Vector3 up)
        {
            if (perferedUp == up)
            {
                return;
            }

            Vector3 forward = Vector3.Cross(perferedForward, perferedUp);
            perferedUp = up;

            // Unity's Vector3 == is an approximate comparison; a cross product of parallel vectors
            // would be zero.
            if (forward != up && forward != -up)
            {
                perferedForward = Vector3.Cross(up, forward);
            }
        }

        public void DrawAllCollider(List<Connectable> closed = null)
        {
            if (closed == null)
            {
                closed = new List<Connectable>();
            }
            if (closed.Contains(this))
            {
                return;
            }
            closed.Add(this);

            DrawCollider();

            foreach (Connectable connected in connectedObjects)
            {
                connected.DrawAllCollider(closed);
            }
        }
        public void DrawCollider()
        {
            foreach (Collider collider in colliders)
            {
                BoxDrawer.Draw(collider.transform.position, collider.transform.localScale, collider.transform.rotation, Color.yellow);
            }
        }
    }
}
