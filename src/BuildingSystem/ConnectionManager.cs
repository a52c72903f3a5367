/*
 * Keeps the pool of free male nodes on static building pieces and pairs them with nodes of a
 * picked piece by their screen positions. Static pieces are registered with AddStaticConnectable.
 * CompileOpenConnection collects the open nodes of each one's connected group and projects them to
 * screen, and CullOccludedCandidate then drops nodes hidden from the camera. LookForConnection
 * matches the picked piece's nodes against that pool, so the pool must be compiled first. While
 * node drawing is on, the pool is rebuilt every frame for display.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BuildingSystem
{
    public class ConnectionManager : SingletonMonoManager<ConnectionManager>
    {
        public float connectionDistance;
        public float connectionSize = 0.5f;

        List<Connectable> staticConnectables;

        List<ScreenNode> openScreenNodes;
        List<ConnectionPair> potentialPairs;

        void Awake()
        {
            staticConnectables = new List<Connectable>();
            openScreenNodes = new List<ScreenNode>();
            potentialPairs = new List<ConnectionPair>();
        }

        void Update()
        {
            if (Config.Instance.drawNode)
            {
                ProcessScreenPosition();
                DrawScreenNode(openScreenNodes);
            }
        }
        void LateUpdate()
        {
            if (Config.Instance.drawNode)
            {
                CompileOpenConnection();

                CullOccludedCandidate();
            }
        }

        /// <summary>
        /// The order matters: nodes must be collected and projected before the occlusion test can
        /// use their screen positions.
        /// </summary>
        public void UpdateConnections()
        {
            CompileOpenConnection();

            ProcessScreenPosition();

            CullOccludedCandidate();
        }

        public void AddStaticConnectable(Connectable connectable)
        {
            if (!staticConnectables.Contains(connectable))
            {
                staticConnectables.Add(connectable);
            }
        }

        /// <summary>
        /// Collects T components under each registered static piece's hierarchy, in registration
        /// order.
        /// </summary>
        public List<T> GetRootedConnectables<T>()
        {
            List<T> result = new List<T>();
            List<T> ignores = new List<T>();

            foreach (Connectable connectable in staticConnectables)
            {
                T[] components = connectable.GetComponentsInChildren<T>();
                foreach (T component in components)
                {
                    if (ignores.Contains(component))
                    {
                        continue;
                    }
                    result.Add(component);
                }
            }

            return result;
        }

        /// <summary>
        /// The returned list belongs to this manager and is cleared on the next call, so callers
        /// must copy whatever they keep.
        /// </summary>
        public List<ConnectionPair> LookForConnection(List<ScreenNode> nodes)
        {
            foreach (ScreenNode node in nodes)
            {
                node.CalculateScreenPosition();
            }

            potentialPairs.Clear();

            foreach (ScreenNode staticNode in openScreenNodes)
            {
                foreach (ScreenNode pickedNode in nodes)
                {
                    float dist = Vector2.Distance(staticNode.screenPosition, pickedNode.screenPosition);
                    // The static node's size is a radius in the same units as screenPosition.
                    // Example: with size 20, nodes 12 apart make a pair and nodes 25 apart do not.
                    // A picked node can pair with several static nodes.
                    if (dist < staticNode.size)
                    {
                        ConnectionPair pair = new ConnectionPair(pickedNode, staticNode);
                        potentialPairs.Add(pair);
                    }
                }
            }

            potentialPairs.Sort(delegate (ConnectionPair left, ConnectionPair right) {
                // Nearest to the camera first.
                return left.GetWorldDistanceSqr(Camera.main.transform.position).CompareTo(right.GetWorldDistanceSqr(Camera.main.transform.position));
            });

            if (Config.Instance.drawNode)
            {
                DrawScreenNode(nodes);
                DrawConnectionPair(potentialPairs, Config.Instance.potentialPairColor);
            }
            return potentialPairs;
        }

        public void CompileOpenConnection()
        {
            openScreenNodes.Clear();
            foreach (Connectable connectable in staticConnectables)
            {
                openScreenNodes.AddRange(connectable.GetAllScreenNodes(Node.Type.Male));
            }

            foreach (ScreenNode node in openScreenNodes)
            {
                node.CalculateScreenPosition();
            }

            DebugInfo.SetText("StaticConectable", staticConnectables.Count);
            DebugInfo.SetText("OpenNodes", openScreenNodes.Count);
        }

        void ProcessScreenPosition()
        {
            foreach (ScreenNode node in openScreenNodes)
            {
                node.CalculateScreenPosition();
            }
        }

        void CullOccludedCandidate()
        {
            // The backward loop keeps RemoveAt from shifting entries that are still to be visited.
            for (int i = openScreenNodes.Count - 1; i >= 0; i--)
            {
                RaycastInfo info = ScreenRayCaster.Cast(openScreenNodes[i].screenPosition);
                // A ray through the node's screen point must hit within the occlusion threshold of
                // the node itself, compared against the squared distance; a hit elsewhere means
                // the ray met another surface, and the node is dropped.
                if ((info.hit.point - openScreenNodes[i].WorldPosition).sqrMagnitude > Config.Instance.occulusionThreshold)
                {
                    openScreenNodes.RemoveAt(i);
                    continue;
                }
            }
        }

        void DrawScreenNode(List<ScreenNode> nodes)
        {
            foreach (ScreenNode node in nodes)
            {
                Drawer.DrawPoint(node.screenPosition, node.debugColor, node.size);
            }
        }

        void DrawConnectionPair(List<ConnectionPair> pairs, Color color)
        {
            foreach (ConnectionPair pair in pairs)
            {
                Drawer.DrawPoint(pair.staticNode.screenPosition, color, pair.staticNode.size);
            }
        }
    }
}
