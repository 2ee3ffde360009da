/*
 * Declares two parameterless handler delegates and a shop category enum with Farm and Decorations.
 */
using UnityEngine;

public delegate void PlayerItemsHandler();
public delegate void PlayerHandler();
public enum ShopCategory { Farm, Decorations}
