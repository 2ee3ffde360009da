/*
 * Fetches assets from a base URL set in the inspector and keeps them in a list that GetByPath
 * searches. DownloadAsset stores the response as text, as the main object of an asset bundle, or
 * as a texture, chosen by the extension of the path it was given. Failures go to the console error
 * log instead. Awake creates the list and sets the instance, and DownloadAsset reads that instance
 * directly, so Awake must run first.
 */
using UnityEngine;
using System.Collections;

public class AssetsDownload : MonoBehaviour {
	
	// params
	public string assetsURL;
	// downloaded assets
	public ArrayList downloadedAssets;
	
	public static AssetsDownload instance;
	
	public void Awake () {
		if (downloadedAssets == null) downloadedAssets = new ArrayList ();
		
		// Each Awake overwrites the instance, so the last component to awaken is the one used.
		instance = this;
	}
	
	public static bool IsExists () {
		if (instance != null)
			return true;
		return false;
	}
	
	public static IEnumerator DownloadAsset (string path, bool critical = true) {
		// Example: "UI/Menu.prefab" becomes "ui/menu.unity3d", which is then appended to assetsURL
		// after a slash.
		string url = path.ToLower ();
		url = url.Replace (".prefab", ".unity3d"); 
		
		url = instance.assetsURL + "/" + url;
		Console.Log ("Download " + url);
		WWW www = new WWW (url);
		yield return www;
		
		if (www.error == null) {
			AssetType downloadedAsset = new AssetType ();
			// The extension tests use the path as given, so "A.PNG" matches no branch and is
			// stored with prefab, texture and text all unset.
			if (path.Contains (".bytes")) {
				downloadedAsset.text = www.text;
			} else if (path.Contains (".prefab")) {
				downloadedAsset.prefab = www.assetBundle.mainAsset as GameObject;
			} else if (path.Contains (".png") || path.Contains (".jpg")) {
				downloadedAsset.texture = www.texture;
			}
			// Stored in lowercase because GetByPath lowercases its query before comparing.
			downloadedAsset.path = path.ToLower ();
			instance.downloadedAssets.Add (downloadedAsset);
		} else {
			Console.Error ("Can't download asset " + url + ", www error: " + www.error, critical);
		}
	}
	
	/// <summary>
	/// Gives null with no instance. First match wins, so a second download of the same path adds
	/// an entry never returned.
	/// </summary>
	public static AssetType GetByPath (string path) {
		if (!IsExists ())
			return null;
		path = path.ToLower ();
		foreach (AssetType asset in instance.downloadedAssets) {
			if (asset.path == path) {
				return asset;
			}
		}
		return null;
	}
}
