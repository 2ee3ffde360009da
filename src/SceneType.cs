/*
 * Serializable scene settings looked up by name: prefab, preview, music and behaviour flags.
 */
using UnityEngine;

[System.Serializable]
public class SceneType {
	public string name;
	public Texture2D preview;
	public GameObject prefab;
	public bool playerLocation;
	public bool randomSpawn;
	public bool homeButton;
	public AudioClip music;
	public bool allowSave = true;
}
