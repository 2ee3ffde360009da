/*
 * Holds assets embedded in a serialized array and answers path lookups against it. The query is
 * lowercased to match the lowercased paths that CreateAssetType stores. CreateAssetType files an
 * object as a texture when its type name contains "Texture2D", and otherwise as a prefab. An
 * object that is not a GameObject ends up with a null prefab.
 */
using UnityEngine;

[RequireComponent (typeof (AssetsPackageUpdate))]
public class AssetsPackage : MonoBehaviour {
	
	// params
	public Object resourcesRoot;
	
	public Object[] resources;
	public AssetType[] embeddedAssets;
	
	public static AssetsPackage instance;
	
	public string includeMask = ".prefab, .bytes, .png, .jpg";
	public string excludeMask = "materials, textures, prefabs";
	
	public void Awake () {
		if (instance == null) {
			instance = this;
		}
	}
	
	public static bool IsExists () {
		if (instance != null)
			return true;
		return false;
	}
	
	public static AssetType GetByPath (string path) {	
		if (!IsExists ())
			return null;
		
		path = path.ToLower ();
		foreach (AssetType asset in instance.embeddedAssets) {
			if (asset.path == path) {
				return asset;
			}
		}
		return null;
	}
	
	public AssetType CreateAssetType (Object obj, string path) {
		AssetType asset = new AssetType ();
		if (obj.GetType().ToString().Contains ("Texture2D")) {
			asset.texture = obj as Texture2D;
		} else {
			asset.prefab = obj as GameObject;
		}
		
		asset.path = path.ToLower ();
		return asset;
	}
}
