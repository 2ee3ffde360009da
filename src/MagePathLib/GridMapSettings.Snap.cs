using UnityEngine;

namespace MagePathLib
{
	public partial class GridMapSettings : MonoBehaviour 
	{
		/// <summary>
		/// The cell under corner is found the same way as everywhere else (_FindNodeState). The
		/// cell is the node's x/z square, centred on its position and as wide as its lossyScale.
		/// offset moves corner (in x and z only) onto the nearest corner of that cell, so a corner
		/// already on a cell corner gets a zero offset. Returns false, with a zero offset, when no
		/// cell is under corner.
		/// </summary>
		private bool _SnapToGridPoint(Vector3 corner, out Vector3 offset)
		{
			offset = Vector3.zero;

			NodeState nodeState;
			if (!_FindNodeState(corner, out nodeState))
				return false;

			Vector3 center = nodeState.transform.position;
			float halfX = nodeState.transform.lossyScale.x * 0.5f;
			float halfZ = nodeState.transform.lossyScale.z * 0.5f;

			float x = corner.x < center.x ? center.x - halfX : center.x + halfX;
			float z = corner.z < center.z ? center.z - halfZ : center.z + halfZ;

			offset = new Vector3(x - corner.x, 0, z - corner.z);

			return true;
		}
	}
}
