/*
 * Declares the delegate that receives a found path as a list of Node objects.
 */
using MagePathLib;
using System.Collections.Generic;
using UnityEngine;

namespace MagePathLib
{
	public delegate void AStarPath(List<MagePathLib.Node> path);

}
