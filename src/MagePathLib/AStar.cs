using System.Collections.Generic;

namespace MagePathLib
{
	/// <summary>
	/// A* over gridMap (gridMap[i][j], true = walkable) from startIndex to endIndex. Moves go to
	/// the four neighbours (i +- 1 or j +- 1), each step costing 1. The state is static: the caller
	/// fills gridMap and the indices, calls FindPath() and reads pathNodes.
	/// </summary>
	public class AStar
	{
		public enum HEURISTIC_METHODS
		{
			MANHATTAN
		}

		public static List<List<bool>> gridMap = new List<List<bool>>();
		public static NodeIndex startIndex;
		public static NodeIndex endIndex;
		public static HEURISTIC_METHODS heuristicType = HEURISTIC_METHODS.MANHATTAN;

		/// <summary>
		/// The path from the start node to the end node, both included. It is empty, never null,
		/// when there is no path.
		/// </summary>
		public static List<Node> pathNodes = new List<Node>();

		private const int MOVE_COST = 1;

		private static readonly int[] s_di = { -1, 1, 0, 0 };
		private static readonly int[] s_dj = { 0, 0, -1, 1 };

		/// <summary>
		/// The start cell is allowed even when it is blocked (the walker stands on it); the end
		/// cell must be walkable. Start equal to end gives a path of that one node.
		/// </summary>
		public static void FindPath()
		{
			pathNodes = new List<Node>();

			if (null == gridMap || null == startIndex || null == endIndex)
				return;

			if (!_IsInside(startIndex.i, startIndex.j) || !_IsWalkable(endIndex.i, endIndex.j))
				return;

			List<Node> open = new List<Node>();
			Dictionary<long, Node> openByKey = new Dictionary<long, Node>();
			HashSet<long> closed = new HashSet<long>();

			Node start = _CreateNode(startIndex.i, startIndex.j, null, 0);
			open.Add(start);
			openByKey[_Key(start.nodeIndex.i, start.nodeIndex.j)] = start;

			while (open.Count > 0)
			{
				// Lowest F first, then lowest H; ties keep the order the nodes were opened in.
				int best = 0;
				for (int k = 1; k < open.Count; k++)
				{
					if (open[k].F < open[best].F ||
					    (open[k].F == open[best].F && open[k].H < open[best].H))
						best = k;
				}

				Node current = open[best];
				open.RemoveAt(best);
				long currentKey = _Key(current.nodeIndex.i, current.nodeIndex.j);
				openByKey.Remove(currentKey);
				closed.Add(currentKey);

				if (current.nodeIndex.i == endIndex.i && current.nodeIndex.j == endIndex.j)
				{
					for (Node n = current; null != n; n = n.parent)
						pathNodes.Insert(0, n);
					return;
				}

				for (int d = 0; d < 4; d++)
				{
					int i = current.nodeIndex.i + s_di[d];
					int j = current.nodeIndex.j + s_dj[d];

					if (!_IsWalkable(i, j)) continue;

					long key = _Key(i, j);
					if (closed.Contains(key)) continue;

					int g = current.G + MOVE_COST;

					Node node;
					if (openByKey.TryGetValue(key, out node))
					{
						if (g >= node.G) continue;

						node.parent = current;
						node.G = g;
						node.F = node.G + node.H;
					}
					else
					{
						node = _CreateNode(i, j, current, g);
						open.Add(node);
						openByKey[key] = node;
					}
				}
			}
		}

		private static Node _CreateNode(int i, int j, Node parent, int g)
		{
			Node node = new Node();
			node.nodeIndex.i = i;
			node.nodeIndex.j = j;
			node.parent = parent;
			node.G = g;
			node.H = _Heuristic(i, j);
			node.F = node.G + node.H;
			return node;
		}

		private static int _Heuristic(int i, int j)
		{
			switch (heuristicType)
			{
			case HEURISTIC_METHODS.MANHATTAN:
			default:
				return MOVE_COST * (System.Math.Abs(i - endIndex.i) + System.Math.Abs(j - endIndex.j));
			}
		}

		/// <summary>
		/// Rows may differ in length, so j is checked against its own row.
		/// </summary>
		private static bool _IsInside(int i, int j)
		{
			if (i < 0 || i >= gridMap.Count) return false;
			if (null == gridMap[i]) return false;
			if (j < 0 || j >= gridMap[i].Count) return false;

			return true;
		}

		private static bool _IsWalkable(int i, int j)
		{
			return _IsInside(i, j) && gridMap[i][j];
		}

		private static long _Key(int i, int j)
		{
			return ((long)i << 32) | (uint)j;
		}
	}
}
