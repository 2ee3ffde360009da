/*
 * Looks up assets by path in two sources: entries embedded in the package first, then downloaded
 * ones. LoadAsset downloads through AssetsDownload only when the package has nothing for the path
 * and a downloader exists. It runs that coroutine on the Assets instance, so Awake must have run
 * first. GetAsset logs an error when nothing is found, and the text and texture helpers build on
 * it, returning null when no field fits.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class AssetType {
	public GameObject prefab;
	public Texture2D texture;
	public string text;
	
	public string path;
	
	[System.NonSerialized]
	public Object lastInstanste;
}

public class Assets : MonoBehaviour {
	
	public static Assets instance;
	
	/// <summary>
	/// The first component to awaken keeps the instance; later ones leave it unchanged.
	/// </summary>
	void Awake () {
		if (instance == null) {
			instance = this;
		}
	}
	
	public static IEnumerator LoadAsset (string path) {
		
		if (AssetsPackage.GetByPath (path) == null && AssetsDownload.IsExists ()) {
			// Yielding the started coroutine makes callers wait until the download ends, so after
			// they resume GetAsset can find the result.
			yield return instance.StartCoroutine (AssetsDownload.DownloadAsset (path, true));
		}
	}
	
	public static bool IsLoaded (string path) {
		if (AssetsPackage.GetByPath (path) != null)
			return true;
		if (AssetsDownload.GetByPath (path) != null)
			return true;
		return false;
	}
	
	public static AssetType GetAsset (string path) {
		AssetType asset = null;
		if (AssetsPackage.IsExists ())
			asset = AssetsPackage.GetByPath (path);
		if (asset == null) asset = AssetsDownload.GetByPath (path);
		if (asset == null) Console.Error ("Asset " + path + " not found", true);
		return asset;
	}
	
	public static string GetAssetText (string path) {
		AssetType asset = GetAsset (path);
		if (asset != null) {			
			// The prefab is instantiated only while no earlier instance is held; later calls, and an
			// instance that is not a text asset, fall through to the text field.
			if (asset.prefab && asset.lastInstanste == null) {
				asset.lastInstanste = Instantiate (asset.prefab);
				TextAsset t = asset.lastInstanste as TextAsset;				
				if (t != null) return t.text;
			}
			
			// A downloaded prefab or texture entry has a null text, which also fails this test, so
			// the method returns null.
			if (asset.text != string.Empty) {				
				return asset.text;
			}
		}
		return null;
	}
	
	public static Texture2D GetAssetTexture (string path) {
		AssetType asset = GetAsset (path);
		if (asset != null && asset.texture) {
			return asset.texture;			
		}
		return null;
	}
}
