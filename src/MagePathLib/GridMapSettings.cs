/*
 * Keeps a grid of NodeState cells in step with the scene and answers path and placement queries
 * over it. ChangeGridState resets every cell to WHITE, then marks RED each cell under the
 * footprint of any direct child whose name or tag starts with cellNameOrTag and lies over the
 * ground. Footprint corners are turned into grid indices by upward raycasts in _FindNodeState,
 * with misses clamped to the nearest grid corner. FindPath copies the RED/WHITE states into
 * AStar's static grid as a walkability map, and the free-cell queries read them directly.
 * IsFreeZone and the snap methods reuse the same footprint math.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MagePathLib
{
	public partial class GridMapSettings : MonoBehaviour 
	{
		public GameObject nodePrefab;
		/// <summary>
		/// Its position and lossyScale x/z define the rectangle in the XZ plane that counts as the
		/// ground; points and children outside it are ignored. Most methods log an error and stop
		/// while it is null.
		/// </summary>
		public Transform ground;

		public int rows = 10;
		public int cols = 10;
		/// <summary>
		/// NonSerialized keeps Unity from saving this value, so it starts at (1,1,1) each time.
		/// </summary>
		[System.NonSerialized]
		public Vector3 nodeScale = new Vector3 (1, 1, 1);
		/// <summary>
		/// Together with moveDownCollider this sets the probe height -nodeScaleY * moveDownCollider
		/// * 2, which is -2.5 with the defaults; every raycast and footprint corner uses that
		/// height.
		/// </summary>
		public float nodeScaleY = 0.5f;
		/// <summary>
		/// Copied into AStar.heuristicType before each FindPath search.
		/// </summary>
		public AStar.HEURISTIC_METHODS heuristicMethodType = AStar.HEURISTIC_METHODS.MANHATTAN;

		/// <summary>
		/// The outer index is a cell's i and the inner list index is its j; the code indexes cells
		/// with the i and j read from a hit NodeState.
		/// </summary>
		public List<ListNodeState> gridMap;

		/// <summary>
		/// Applied to cells marked RED (blocked); whiteMat goes on cells reset to WHITE.
		/// </summary>
		public Material redMat;
		public Material whiteMat;

		public float moveDownCollider = 2.5f;
		/// <summary>
		/// Compared as a case-insensitive prefix against a child's name or its tag, so "Cell_01"
		/// matches the default.
		/// </summary>
		public string cellNameOrTag = "cell";

		/// <summary>
		/// Rebuilds all cell states from scratch. The grid is cleared first, so cells of objects
		/// that moved or were removed go back to WHITE.
		/// </summary>
		public void ChangeGridState()
		{
			_ClearGridState();

			if (null == ground)
			{
				Debug.LogError("GROUND is Missing !");
				return;
			}

			// Only direct children of each scene object are tested, so a footprint object must be
			// an immediate child of something.
			GameObject[] allGameObjects = FindObjectsOfType(typeof(GameObject)) as GameObject[];
			foreach (GameObject go in allGameObjects)
			{
				for (int i = 0; i < go.transform.childCount; i++)
				{
					Transform child = go.transform.GetChild(i);

					if (!child.name.ToUpper().StartsWith(cellNameOrTag.ToUpper()) &&
					    !child.tag.ToUpper().StartsWith(cellNameOrTag.ToUpper())) continue;

					Rect r = new Rect(ground.transform.position.x - ground.transform.lossyScale.x / 2,
					                  ground.transform.position.z - ground.transform.lossyScale.z / 2,
					                  ground.transform.lossyScale.x,
					                  ground.transform.lossyScale.z);

					if (!r.Contains(new Vector2(child.position.x, child.position.z))) continue;

					// Corners of the child's XZ footprint at probe height: v1 (minX,minZ), v2
					// (minX,maxZ), v3 (maxX,maxZ), v4 (maxX,minZ). For a child at (4,0,6) with
					// scale (2,1,2), v1 is (3,-2.5,5) and v3 is (5,-2.5,7).
					Vector3 v1 = new Vector3(child.position.x - child.lossyScale.x * 0.5f,
					                         -1 * nodeScaleY * moveDownCollider * 2f,
					                         child.position.z - child.lossyScale.z * 0.5f);
					Vector3 v2 = new Vector3(child.position.x - child.lossyScale.x * 0.5f,
					                         -1 * nodeScaleY * moveDownCollider * 2f,
					                         child.position.z + child.lossyScale.z * 0.5f);
					Vector3 v3 = new Vector3(child.position.x + child.lossyScale.x * 0.5f,
					                         -1 * nodeScaleY * moveDownCollider * 2f,
					                         child.position.z + child.lossyScale.z * 0.5f);
					Vector3 v4 = new Vector3(child.position.x + child.lossyScale.x * 0.5f,
					                         -1 * nodeScaleY * moveDownCollider * 2f,
					                         child.position.z - child.lossyScale.z * 0.5f);

					int[] i1;
					int[] j1;

					_RayCastGridState(v1, v2, v3, v4, out i1, out j1);
					// The v1–v3 and v2–v4 diagonals each give an inclusive index box, and both
					// boxes are marked RED.
					_SetGridState(i1[0], i1[2], j1[0], j1[2]);
					_SetGridState(i1[1], i1[3], j1[1], j1[3]);
				}
			}
		}

		/// <summary>
		/// Same rebuild as ChangeGridState(), but the direct children of exclude are skipped.
		/// Children of those children are still scanned, because they appear as their parents'
		/// children in the scene list.
		/// </summary>
		public void ChangeGridState(Transform exclude)
		{
			_ClearGridState();

			if (null == ground)
			{
				Debug.LogError("GROUND is Missing !");
				return;
			}

			GameObject[] allGameObjects = FindObjectsOfType(typeof(GameObject)) as GameObject[];
			foreach (GameObject go in allGameObjects)
			{
				if (go.transform == exclude) continue;

				for (int i = 0; i < go.transform.childCount; i++)
				{
					Transform child = go.transform.GetChild(i);

					if (!child.name.ToUpper().StartsWith(cellNameOrTag.ToUpper()) &&
					    !child.tag.ToUpper().StartsWith(cellNameOrTag.ToUpper())) continue;

					Rect r = new Rect(ground.transform.position.x - ground.transform.lossyScale.x / 2,
					                  ground.transform.position.z - ground.transform.lossyScale.z / 2,
					                  ground.transform.lossyScale.x,
					                  ground.transform.lossyScale.z);
					
					if (!r.Contains(new Vector2(child.position.x, child.position.z))) continue;
					
					Vector3 v1 = new Vector3(child.position.x - child.lossyScale.x * 0.5f,
					                         -1 * nodeScaleY * moveDownCollider * 2f,
					                         child.position.z - child.lossyScale.z * 0.5f);
					Vector3 v2 = new Vector3(child.position.x - child.lossyScale.x * 0.5f,
					                         -1 * nodeScaleY * moveDownCollider * 2f,
					                         child.position.z + child.lossyScale.z * 0.5f);
					Vector3 v3 = new Vector3(child.position.x + child.lossyScale.x * 0.5f,
					                         -1 * nodeScaleY * moveDownCollider * 2f,
					                         child.position.z + child.lossyScale.z * 0.5f);
					Vector3 v4 = new Vector3(child.position.x + child.lossyScale.x * 0.5f,
					                         -1 * nodeScaleY * moveDownCollider * 2f,
					                         child.position.z - child.lossyScale.z * 0.5f);

					int[] i1;
					int[] j1;
					
					_RayCastGridState(v1, v2, v3, v4, out i1, out j1);
					_SetGridState(i1[0], i1[2], j1[0], j1[2]);
					_SetGridState(i1[1], i1[3], j1[1], j1[3]);
				}
			}
		}

		/// <summary>
		/// Entry k of ii and jj holds the cell indices under corner k (v1..v4). Hits are accepted
		/// only with non-negative i and j; misses stay -1 until clamped.
		/// </summary>
		private void _RayCastGridState(Vector3 v1, Vector3 v2, Vector3 v3, Vector3 v4, out int[] ii, out int[] jj)
		{
			ii = new int[4];
			jj = new int[4];
			ii[0] = ii[1] = ii[2] = ii[3] = -1;
			jj[0] = jj[1] = jj[2] = jj[3] = -1;

			NodeState nodeState;
			if (_FindNodeState(v1, out nodeState) &&
			    nodeState.i >= 0 && nodeState.j >= 0)
			{
				ii[0] = nodeState.i;
				jj[0] = nodeState.j;
			}
			if (_FindNodeState(v2, out nodeState) &&
			    nodeState.i >= 0 && nodeState.j >= 0)
			{
				ii[1] = nodeState.i;
				jj[1] = nodeState.j;
			}
			if (_FindNodeState(v3, out nodeState) &&
			    nodeState.i >= 0 && nodeState.j >= 0)
			{
				ii[2] = nodeState.i;
				jj[2] = nodeState.j;
			}
			if (_FindNodeState(v4, out nodeState) &&
			    nodeState.i >= 0 && nodeState.j >= 0)
			{
				ii[3] = nodeState.i;
				jj[3] = nodeState.j;
			}

			// Clamping replaces each -1 with an index of the nearest grid corner, so a footprint
			// that hangs past the grid edge is cut at the edge instead of being dropped.
			ii[0] = _ClampIndex(v1, ii[0], true);
			jj[0] = _ClampIndex(v1, jj[0], false);
			ii[1] = _ClampIndex(v2, ii[1], true);
			jj[1] = _ClampIndex(v2, jj[1], false);
			ii[2] = _ClampIndex(v3, ii[2], true);
			jj[2] = _ClampIndex(v3, jj[2], false);
			ii[3] = _ClampIndex(v4, ii[3], true);
			jj[3] = _ClampIndex(v4, jj[3], false);
		}

		/// <summary>
		/// For an unresolved index, returns the row (checkRow true, outer index) or the column
		/// (inner index) of the grid corner cell nearest to v in XZ. Because dist starts at
		/// MaxValue, the first corner always sets index. A later corner replaces it only if
		/// strictly closer. Example: v near the last row's first cell gives row gridMap.Count - 1
		/// and column 0.
		/// </summary>
		private int _ClampIndex(Vector3 v, int index, bool checkRow)
		{
			if (index >= 0) return index;
			
			Vector3 point;
			float dist = float.MaxValue;
			
			point = gridMap[0].list[0].transform.position; //NAROZNIKI
			point.y = v.y;
			if (Vector3.Distance(point, v) < dist)
			{
				dist = Vector3.Distance(point, v);
				
				if (checkRow)
				{
					index = 0;
				}
				else
				{
					index = 0;
				}
			}
			
			point = gridMap[gridMap.Count - 1].list[0].transform.position; //NAROZNIKI
			point.y = v.y;
			if (Vector3.Distance(point, v) < dist)
			{
				dist = Vector3.Distance(point, v);
				
				if (checkRow)
				{
					index = gridMap.Count - 1;
				}
				else
				{
					index = 0;
				}
			}
			
			point = gridMap[0].list[gridMap[0].list.Count - 1].transform.position; //NAROZNIKI
			point.y = v.y;
			if (Vector3.Distance(point, v) < dist)
			{
				dist = Vector3.Distance(point, v);
				
				if (checkRow)
				{
					index = 0;
				}
				else
				{
					index = gridMap[0].list.Count - 1;
				}
			}
			
			point = gridMap[gridMap.Count - 1].list[gridMap[gridMap.Count - 1].list.Count - 1].transform.position; //NAROZNIKI
			point.y = v.y;
			if (Vector3.Distance(point, v) < dist)
			{
				dist = Vector3.Distance(point, v);
				
				if (checkRow)
				{
					index = gridMap.Count - 1;
				}
				else
				{
					index = gridMap[gridMap.Count - 1].list.Count - 1;
				}
			}
			
			return index;
		}

		/// <summary>
		/// Both ranges are inclusive and run from the lower index to the higher, whichever is given
		/// first, and -1 entries are skipped.
		/// </summary>
		private void _SetGridState(int i1, int i2, int j1, int j2)
		{
			// Ranges are also cut at gridMap.Count and at each row's Count, so indices past the
			// end are ignored.
			for (int i = Mathf.Min(i1, i2) ; i <= Mathf.Max(i1, i2) && i < gridMap.Count ; i++)
			{
				if (i == -1) continue;
				
				for (int j = Mathf.Min(j1, j2) ; j <= Mathf.Max(j1, j2) && j < gridMap[i].list.Count ; j++)
				{
					if (j == -1) continue;
					
					gridMap[i].list[j].state = NodeState.STATES.RED;
					_SetMaterial(gridMap[i].list[j].renderer, redMat);
				}
			}
		}

		/// <summary>
		/// Cells that are null or have no renderer are skipped and keep their previous state.
		/// </summary>
		private void _ClearGridState()
		{
			if (null == gridMap) return;
			
			foreach (ListNodeState ls in gridMap)
			{
				foreach (NodeState ns in ls.list)
				{
					if (null == ns || null == ns.renderer) continue;

					ns.state = NodeState.STATES.WHITE;
					_SetMaterial(ns.renderer, whiteMat);
				}
			}
		}

		/// <summary>
		/// Finds the cell under centerPoint, gathers the positions of every cell in the square of
		/// the given radius around it (cut at the grid edges), and returns the one nearest in XZ.
		/// With radius 1 at cell (0,0), only 4 candidates exist. Returns false when there is no
		/// grid, no cell under the point, or a negative radius.
		/// </summary>
		public bool FindNearestCell(Vector3 centerPoint, int radius, out Vector3 resultPoint)
		{
			resultPoint = new Vector3();
			
			List<Vector3> points = new List<Vector3>();
			if (null == gridMap) return false;
			
			NodeState ns;
			if (!_FindNodeState(centerPoint, out ns)) return false;
			
			for (int i = ns.i - radius ; i <= ns.i + radius ; i++)
			{
				if (i < 0 || i >= gridMap.Count) continue;
				
				for (int j = ns.j - radius ; j <= ns.j + radius ; j++)
				{
					if (j < 0 || j >= gridMap[i].list.Count) continue;
					
					points.Add(gridMap[i].list[j].transform.position);
				}
			}
			
			if (points.Count == 0) return false;
			
			Vector3 p;
			float distance = float.MaxValue;
			foreach (Vector3 point in points)
			{
				p = point;
				// Height is replaced so distances are measured in the horizontal plane, and the
				// result comes back at the caller's height.
				p.y = centerPoint.y;
				if (Vector3.Distance(p, centerPoint) < distance)
				{
					distance = Vector3.Distance(p, centerPoint);
					
					resultPoint = p;
				}
			}
			
			return true;
		}

		/// <summary>
		/// Works like FindNearestCell but only WHITE cells are candidates, so it returns false when
		/// every cell in the square is RED.
		/// </summary>
		public bool FindFreeCell(Vector3 centerPoint, int radius, out Vector3 resultPoint)
		{
			resultPoint = new Vector3();
			
			List<Vector3> points = new List<Vector3>();
			if (null == gridMap) return false;
			
			NodeState ns;
			if (!_FindNodeState(centerPoint, out ns)) return false;
			
			for (int i = ns.i - radius ; i <= ns.i + radius ; i++)
			{
				if (i < 0 || i >= gridMap.Count) continue;
				
				for (int j = ns.j - radius ; j <= ns.j + radius ; j++)
				{
					if (j < 0 || j >= gridMap[i].list.Count) continue;
					
					if (gridMap[i].list[j].state == NodeState.STATES.WHITE)
						points.Add(gridMap[i].list[j].transform.position);
				}
			}
			
			if (points.Count == 0) return false;
			
			Vector3 p;
			float distance = float.MaxValue;
			foreach (Vector3 point in points)
			{
				p = point;
				p.y = centerPoint.y;
				if (Vector3.Distance(p, centerPoint) < distance)
				{
					distance = Vector3.Distance(p, centerPoint);
					
					resultPoint = p;
				}
			}
			
			return true;
		}

		/// <summary>
		/// Tests whether the footprint of any qualifying child of parent overlaps cells blocked by
		/// other objects. It returns true when no child overlaps, including when parent has no
		/// qualifying child.
		/// </summary>
		public bool IsFreeZone(Transform parent)
		{
			if (null == ground)
			{
				Debug.LogError("GROUND is Missing !");
				return false;
			}

			for (int i = 0; i < parent.transform.childCount; i++)
			{
				Transform child = parent.transform.GetChild(i);
				
				if (!child.name.ToUpper().StartsWith(cellNameOrTag.ToUpper()) &&
				    !child.tag.ToUpper().StartsWith(cellNameOrTag.ToUpper())) continue;
				
				Rect r = new Rect(ground.transform.position.x - ground.transform.lossyScale.x / 2,
				                  ground.transform.position.z - ground.transform.lossyScale.z / 2,
				                  ground.transform.lossyScale.x,
				                  ground.transform.lossyScale.z);
				
				if (!r.Contains(new Vector2(child.position.x, child.position.z))) continue;
				
				Vector3 v1 = new Vector3(child.position.x - child.lossyScale.x * 0.5f,
				                         -1 * nodeScaleY * moveDownCollider * 2f,
				                         child.position.z - child.lossyScale.z * 0.5f);
				Vector3 v2 = new Vector3(child.position.x - child.lossyScale.x * 0.5f,
				                         -1 * nodeScaleY * moveDownCollider * 2f,
				                         child.position.z + child.lossyScale.z * 0.5f);
				Vector3 v3 = new Vector3(child.position.x + child.lossyScale.x * 0.5f,
				                         -1 * nodeScaleY * moveDownCollider * 2f,
				                         child.position.z + child.lossyScale.z * 0.5f);
				Vector3 v4 = new Vector3(child.position.x + child.lossyScale.x * 0.5f,
				                         -1 * nodeScaleY * moveDownCollider * 2f,
				                         child.position.z - child.lossyScale.z * 0.5f);
				
				int[] ii;
				int[] jj;
				
				// Indices depend only on raycasts, not on cell states, so computing them before
				// the rebuild is fine. Only the v1–v3 box is checked below.
				_RayCastGridState(v1, v2, v3, v4, out ii, out jj);

				List<Vector3> points = new List<Vector3>();
				// Rebuilds the grid without parent so its own footprint does not count as
				// blocking. The second rebuild restores the full grid, so each call overwrites
				// every cell's state and material.
				ChangeGridState(parent);

				for (int i2 = Mathf.Min(ii[0], ii[2]); i2 <= Mathf.Max(ii[0], ii[2]); i2++)
				{
					if (i2 < 0 || i2 >= gridMap.Count) continue;

					for (int j2 = Mathf.Min(jj[0], jj[2]); j2 <= Mathf.Max(jj[0], jj[2]); j2++)
					{
						if (j2 < 0 || j2 >= gridMap[i2].list.Count) continue;

						if (gridMap[i2].list[j2].state == NodeState.STATES.RED)
							points.Add(gridMap[i2].list[j2].transform.position);
					}
				}
				ChangeGridState();

				// Stops at the first blocked child. The grid has already been rebuilt at this
				// point.
				if (points.Count > 0) return false;
			}

			return true;
		}
	    /// <summary>
	    /// Zwraca punkty na siatec od startu do celu
	    /// </summary>
		public void FindPath(Vector3 start, Vector3 end, out List<Vector3> path)
	    {
	        path = new List<Vector3>();
	        // AStar.gridMap is emptied and refilled on every call, row by row: RED cells become
	        // false (blocked) and all others true.
	        _ClearAStarGridMap();

	        if (null == gridMap)
	            return;

	        for (int i = 0; i < gridMap.Count; i++)
	        {
	            List<bool> listBool = new List<bool>();
	            for (int j = 0; j < gridMap[i].list.Count; j++)
	            {
	                // A null cell ends the call with an empty path and a partly filled
	                // AStar.gridMap.
	                if (null == gridMap[i].list[j])
	                    return;

	                if (gridMap[i].list[j].state == NodeState.STATES.RED)
	                    listBool.Insert(j, false);
	                else
	                    listBool.Insert(j, true);
	            }
	            AStar.gridMap.Insert(i, listBool);
	        }

	        NodeState nodeState;
	        // If start or end is not over a cell, the path stays empty. A found start index is
	        // still written into AStar before the end check.
	        if (!_FindNodeState(start, out nodeState))
	            return;

	        // The index objects are created on first use and then reused.
	        if (AStar.startIndex == null)
	            AStar.startIndex = new NodeIndex();
	        AStar.startIndex.i = nodeState.i;
	        AStar.startIndex.j = nodeState.j;

	        if (!_FindNodeState(end, out nodeState))
	            return;

	        if (AStar.endIndex == null)
	            AStar.endIndex = new NodeIndex();
	        AStar.endIndex.i = nodeState.i;
	        AStar.endIndex.j = nodeState.j;

			AStar.heuristicType = heuristicMethodType;

	        AStar.FindPath();

	        foreach (Node n in AStar.pathNodes)
	        {
	            // The order of the result follows AStar.pathNodes; each node's indices are mapped
	            // back to its cell position.
	            path.Add(gridMap[n.nodeIndex.i].list[n.nodeIndex.j].transform.position);
	        }

	        //wyłagadzanie
	        for (int i = 0; i < path.Count - 1; i++)
	        {
	            // Each point except the last becomes the midpoint of itself and the next, still
	            // unmodified, point. Cells at (0,0), (1,0), (1,1) give (0.5,0), (1,0.5), (1,1). As
	            // a result, the first point is no longer the start cell's centre.
	            path[i] = (path[i] + path[i + 1]) * 0.5f;
	        }
	    }

		/// <summary>
		/// Uses only the first qualifying child of parent that lies over the ground. Corners are
		/// tried in order v1 to v4, and the first offset that _SnapToGridPoint yields is added to
		/// parent's position.
		/// </summary>
		public void SnapToGridOneObject(Transform parent)
		{
			if (null == ground)
			{
				Debug.LogError("GROUND is Missing !");
				return;
			}

			for (int i = 0; i < parent.childCount; i++)
			{
				Transform child = parent.GetChild(i);
				
				if (!child.name.ToUpper().StartsWith(cellNameOrTag.ToUpper()) &&
				    !child.tag.ToUpper().StartsWith(cellNameOrTag.ToUpper())) continue;
				
				Rect r = new Rect(ground.transform.position.x - ground.transform.lossyScale.x / 2,
				                  ground.transform.position.z - ground.transform.lossyScale.z / 2,
				                  ground.transform.lossyScale.x,
				                  ground.transform.lossyScale.z);
				
				if (!r.Contains(new Vector2(child.position.x, child.position.z))) continue;
				
				Vector3 v1 = new Vector3(child.position.x - child.lossyScale.x * 0.5f,
				                         -1 * nodeScaleY * moveDownCollider * 2f,
				                         child.position.z - child.lossyScale.z * 0.5f);
				Vector3 v2 = new Vector3(child.position.x - child.lossyScale.x * 0.5f,
				                         -1 * nodeScaleY * moveDownCollider * 2f,
				                         child.position.z + child.lossyScale.z * 0.5f);
				Vector3 v3 = new Vector3(child.position.x + child.lossyScale.x * 0.5f,
				                         -1 * nodeScaleY * moveDownCollider * 2f,
				                         child.position.z + child.lossyScale.z * 0.5f);
				Vector3 v4 = new Vector3(child.position.x + child.lossyScale.x * 0.5f,
				                         -1 * nodeScaleY * moveDownCollider * 2f,
				                         child.position.z - child.lossyScale.z * 0.5f);

				Vector3 snapTo;
				if	    (_SnapToGridPoint(v1, out snapTo)) parent.transform.position += snapTo;
				else if (_SnapToGridPoint(v2, out snapTo)) parent.transform.position += snapTo;
				else if (_SnapToGridPoint(v3, out snapTo)) parent.transform.position += snapTo;
				else if (_SnapToGridPoint(v4, out snapTo)) parent.transform.position += snapTo;

				// Returns after the first qualifying child whether or not any corner snapped.
				return;
			}
		}

		/// <summary>
		/// Every scene object, children included, is snapped through its own first qualifying
		/// child. Objects without one are left in place.
		/// </summary>
		public void SnapToGridAll()
		{
			if (null == ground)
			{
				Debug.LogError("GROUND is Missing !");
				return;
			}
			GameObject[] allGameObjects = FindObjectsOfType(typeof(GameObject)) as GameObject[];
			foreach (GameObject go in allGameObjects)
			{
				SnapToGridOneObject(go.transform);
			}
		}

		/// <summary>
		/// Points outside the ground or not over a cell count as not free, as do RED cells.
		/// </summary>
		public bool IsFreeCell(Vector3 point)
		{
			NodeState nodeState;
			if (!_FindNodeState(point, out nodeState))
				return false;

			if (nodeState.state == NodeState.STATES.RED)
				return false;

			return true;
		}

		private bool _FindNodeState(Vector3 point, out NodeState nodeState)
		{
			nodeState = null;
			
			if (null == ground)
			{
				Debug.LogError("GROUND is Missing !");
				return false;
			}
			
			Rect r = new Rect(ground.transform.position.x - ground.transform.lossyScale.x / 2,
			                  ground.transform.position.z - ground.transform.lossyScale.z / 2,
			                  ground.transform.lossyScale.x,
			                  ground.transform.lossyScale.z);
			
			if (!r.Contains(new Vector2(point.x, point.z))) return false;
			
			// The ray starts at probe height and points up with no length limit, so it crosses
			// everything above the point. Only objects with colliders can be hit.
			Ray ray = new Ray(new Vector3(point.x,
			                              -1 * nodeScaleY * moveDownCollider * 2f,
			                              point.z), 
			                  Vector3.up);
			RaycastHit[] hits = Physics.RaycastAll(ray);
			// RaycastAll does not sort its hits by distance; the first hit in the array that
			// carries a NodeState is returned.
			foreach(RaycastHit hit in hits)
			{
				if (null == hit.transform.GetComponent<NodeState>()) continue;
				
				nodeState = hit.transform.GetComponent<NodeState>();
				
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// AStar.gridMap is emptied in place, inner lists included, rather than replaced; a new
		/// list is created only when it is null.
		/// </summary>
		private void _ClearAStarGridMap()
		{
			if (null != AStar.gridMap)
			{
				foreach (List<bool> ls in AStar.gridMap)
				{
					ls.Clear();
				}
				AStar.gridMap.Clear();
			}
			else
				AStar.gridMap = new List<List<bool>>();
		}

		/// <summary>
		/// Null arguments are ignored. The material is swapped only when the colors differ, so a
		/// material with the same color as the current one is never assigned.
		/// </summary>
		private void _SetMaterial(Renderer r, Material m)
		{
			if (null == r || null == m)
				return;
            if (r.sharedMaterial.color != m.color)
                r.sharedMaterial = m;
		}
	}
}
