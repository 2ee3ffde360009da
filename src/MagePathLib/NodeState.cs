/*
 * Grid data for path finding. NodeIndex holds i, j coordinates, with -1 meaning unset. Node holds
 * a parent link, F, G and H score fields and its index. NodeState tags a scene object with a
 * colour state and grid position.
 */
using UnityEngine;
namespace MagePathLib {
[System.Serializable]
public class NodeIndex
{
	public int i = -1;
	public int j = -1;
}
[System.Serializable]
public class Node
{
	public Node parent;
	public int F;
	public int G;
	public int H;
	public NodeIndex nodeIndex = new NodeIndex();
}


public class NodeState : MonoBehaviour {

	public STATES state;
	public int i=-1;
	public int j=-1;
	
	public enum STATES
	{
		WHITE, RED, BLUE
	}
	
}
}
