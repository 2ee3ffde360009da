/*
 * Serializable pair that names an audio clip so it can be edited in the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class SoundType
{
	public string name;  // Sound name
	public AudioClip clip;
}
