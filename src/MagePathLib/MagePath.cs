/*
 * Static helpers that pass grid operations on to every GridMapSettings object in the scene. Each
 * public method first calls Init, which queries the scene again so the array matches the current
 * objects, then loops over the grids. State and snap commands go to all grids, while the query
 * methods stop at the first grid that answers.
 */
using System.Collections.Generic;
using UnityEngine;
using MagePathLib;
using System;

public class MagePath  
{
	/// <summary>
	/// Refilled by Init at the start of each public call.
	/// </summary>
	static MagePathLib.GridMapSettings[] m_grids;

	static bool Init() {
		m_grids = UnityEngine.Object.FindObjectsOfType(typeof(MagePathLib.GridMapSettings)) as MagePathLib.GridMapSettings[];
		if (m_grids != null)
			return true;
		
		return false;
	}
	
	public static void ChangeGridState() {
		if (Init() == false)
			return;
		
		foreach (MagePathLib.GridMapSettings grid in m_grids)
			grid.ChangeGridState();
	}
	
	public static void SnapToGridAll() {
		if (Init() == false)
			return;
		
		foreach (MagePathLib.GridMapSettings grid in m_grids)
			grid.SnapToGridAll();
	}
	
	public static void SnapToGridOneObject(Transform parent) {
		if (Init() == false)
			return;

		foreach (MagePathLib.GridMapSettings grid in m_grids)
			grid.SnapToGridOneObject(parent);
	}
	
	/// <summary>
	/// Returns the first non-empty path. If no grid finds one, path holds the last grid's result,
	/// or the empty list when there are no grids.
	/// </summary>
	public static void FindPath(Vector3 start, Vector3 end, out List<Vector3> path) {
		path = new List<Vector3>();
		
		if (Init() == false)
			return;
		
		foreach (MagePathLib.GridMapSettings grid in m_grids) {
			grid.FindPath(start, end, out path);
			if (path.Count > 0)
				return;
		}
	}
	
	public static bool FindFreeCell(Vector3 center, int radius, out Vector3 resPoint) {
		resPoint = new Vector3();

		if (Init() == false){
			return false;
		}

		foreach (MagePathLib.GridMapSettings grid in m_grids){
			if (grid.FindFreeCell(center, radius, out resPoint)){
				return true;
			}
		}

		return false;
	}
	
	/// <summary>
	/// Reports free when Init fails; otherwise reports free only if some grid reports the cell
	/// free.
	/// </summary>
	public static bool IsFreeCell(Vector3 center) {
		if (Init() == false)
			return true;
		
		foreach (MagePathLib.GridMapSettings grid in m_grids)
			if (grid.IsFreeCell(center))
				return true;
		
		return false;
	}
	
	public static bool IsFreeZone(Transform parent) {
		if (Init() == false)
				return true;
		
		foreach (MagePathLib.GridMapSettings grid in m_grids)
			if (grid.IsFreeZone(parent))
					return true;
		
		return false;
	}
}

namespace MagePathLib {
	[Serializable]
	public class ListNodeState {
		public List<MagePathLib.NodeState> list;
	}
}
