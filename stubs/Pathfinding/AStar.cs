// Replacement for the grid A* pathfinding library the game was written against: a grid of the
// scene's walkable tiles and a real A* search over it, with only the members the game calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);

    public class Path
    {
        /// <summary>True when no route joins the start and the end.</summary>
        public bool error;

        /// <summary>The route's node positions, start to end.</summary>
        public List<Vector3> vectorPath = new List<Vector3>();
    }
}

/// <summary>The scene's grid: one node per walkable tile.</summary>
public class AstarPath : MonoBehaviour
{
    const int WalkableLayer = 8;

    internal static AstarPath active;
    internal readonly Dictionary<(int x, int z), Vector3> nodes = new Dictionary<(int, int), Vector3>();

    /// <summary>A node for each active object on the walkable layer, at its tile.</summary>
    public void Scan()
    {
        active = this;
        nodes.Clear();
        foreach (GameObject o in EngineHost.Objects)
        {
            if (o.layer == WalkableLayer && o.activeSelf)
            {
                Vector3 p = o.transform.position;
                nodes[(Tile(p.x), Tile(p.z))] = p;
            }
        }
    }

    internal static int Tile(float v) => (int)Math.Floor(v + 0.5f);

    internal (int, int)? Nearest(Vector3 point)
    {
        (int, int)? best = null;
        float bestDistance = float.MaxValue;
        foreach (KeyValuePair<(int x, int z), Vector3> node in nodes)
        {
            float d = (node.Value.x - point.x) * (node.Value.x - point.x) + (node.Value.z - point.z) * (node.Value.z - point.z);
            if (d < bestDistance)
            {
                bestDistance = d;
                best = node.Key;
            }
        }
        return best;
    }
}

/// <summary>Finds routes over the scanned grid for the object it is on.</summary>
public class Seeker : MonoBehaviour
{
    /// <summary>A* from the node nearest start to the node nearest end, neighbours across tile
    /// edges; calls back with the route, or with error set where none joins them.</summary>
    public void StartPath(Vector3 start, Vector3 end, Pathfinding.OnPathDelegate callback)
    {
        Pathfinding.Path path = new Pathfinding.Path { error = true };
        AstarPath grid = AstarPath.active;
        (int x, int z)? from = grid ? grid.Nearest(start) : null, to = grid ? grid.Nearest(end) : null;
        if (from.HasValue && to.HasValue)
        {
            Dictionary<(int, int), (int, int)> cameFrom = new Dictionary<(int, int), (int, int)>();
            Dictionary<(int, int), int> cost = new Dictionary<(int, int), int> { [from.Value] = 0 };
            PriorityQueue<(int x, int z), int> open = new PriorityQueue<(int, int), int>();
            open.Enqueue(from.Value, 0);
            while (open.TryDequeue(out (int x, int z) node, out _))
            {
                if (node == to.Value)
                {
                    path.error = false;
                    for ((int, int) n = node; ; n = cameFrom[n])
                    {
                        path.vectorPath.Insert(0, grid.nodes[n]);
                        if (n == from.Value)
                        {
                            break;
                        }
                    }
                    break;
                }
                foreach ((int x, int z) next in new[] { (node.x + 1, node.z), (node.x - 1, node.z), (node.x, node.z + 1), (node.x, node.z - 1) })
                {
                    int nextCost = cost[node] + 1;
                    if (grid.nodes.ContainsKey(next) && (!cost.TryGetValue(next, out int known) || nextCost < known))
                    {
                        cost[next] = nextCost;
                        cameFrom[next] = node;
                        open.Enqueue(next, nextCost + Math.Abs(next.x - to.Value.x) + Math.Abs(next.z - to.Value.z));
                    }
                }
            }
        }
        callback(path);
    }
}
