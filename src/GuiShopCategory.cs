/*
 * A serializable pair of a shop category name and its icon texture.
 */
using System;
using UnityEngine;

[Serializable]
public class GuiShopCategory {
	public string name;
	
	public Texture2D icon;
}
