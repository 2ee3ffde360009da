/*
 * Follows a target from a fixed isometric offset by way of a helper transform. Each LateUpdate
 * places the helper at target + (-distance, height, -distance), copies the camera's rotation and
 * backs the helper off by IsoCameraZoom's zoom. The camera then lerps to the helper, or snaps
 * there while the player sits. Following pauses during a CameraDrag drag. It resumes on a zoom
 * change, on sitting, when character movement is disabled, or when Follow is called.
 */
using UnityEngine;

public class IsoCameraFollow : MonoBehaviour {

	public static bool				pause = false;
	
	public 	Transform 	target;
	public 	Transform 	helper;
	public 	float 		height = 5;
	public 	float 		distance;
	private	float		zoom;

	public static IsoCameraFollow instance;

	public void Awake()
	{
		instance = this;

		// The helper must exist before SetTarget, which reads its position.
		helper = new GameObject("CameraHelper").transform;
		if(target){
			SetTarget(target);
		}
	}
	
	public static void SetTarget(Transform newTarget)
	{
		instance.target = newTarget;
		// set the camera position to the helper's position
		instance.transform.position = instance.helper.transform.position;
	}
	
	void LateUpdate()
	{
		var speed = Time.deltaTime * 5.0f;
		var sitting = PlayerCharacterControl.instance.currentAction == "sit";
		
		if(pause){
			// Here zoom still holds the last followed frame's value, so any zoom change ends the
			// pause.
			if(zoom != IsoCameraZoom.instance.zoom){
				pause = false;
			}
			if (sitting || !Control.enableCharacterMove){
				pause = false;
			}
		}
		
		if(!target || pause){
			return;
		}
		
		if(!sitting && CameraDrag.isDrag){
			pause = true;
		}
		
		// update position
		helper.position = target.position + new Vector3(-distance, height, -distance);
		
		// update zoom
		zoom = IsoCameraZoom.instance.zoom;
		
		// align the helper with the camera and move it back by the zoom
		helper.eulerAngles = transform.eulerAngles;
		helper.Translate(0, 0 , -zoom);
		
		if (sitting) {
			transform.position = helper.position;
		} else {
			transform.position = Vector3.Lerp(transform.position, helper.position, speed);
		}
	}
	
	public static void Follow(){
		pause = false;
	}
	
	public static void Pause(){
		pause = true;
	}
	
}
