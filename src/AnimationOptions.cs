/*
 * Sets the wrap mode and speed for the clip named by anim and plays it on Start, optionally from a
 * random point within its length.
 */
using UnityEngine;

public class AnimationOptions : MonoBehaviour {

	public AnimationClip anim;
	public WrapMode wrap;
	public float speed = 1.0f;
	public bool randomTime;
	
	void Start () {
		
		animation.wrapMode = wrap;
		
		if(randomTime){
			animation[anim.name].time = Random.Range(0, animation[anim.name].length);
		}
		
		animation[anim.name].speed = speed;
		animation.Play(anim.name);
		
	}
	
}
