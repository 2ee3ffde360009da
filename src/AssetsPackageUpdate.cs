/*
 * Empty component that AssetsPackage requires, so Unity adds it to any object that has an
 * AssetsPackage.
 */
using UnityEngine;

public class AssetsPackageUpdate : MonoBehaviour {
}
