/*
 * Pans the camera in LateUpdate by dragging with the mouse or the first touch. Each frame clears
 * the static isDrag flag and bails out while a GUI control is hot or ControlMoveTarget is
 * dragging. On press it only records the start point. Otherwise it moves the transform by the
 * viewport-space delta, scaled by dragSpeed, and sets isDrag, which IsoCameraFollow reads to pause
 * following.
 */
using UnityEngine;

public class CameraDrag : MonoBehaviour
{

	public	bool		clamp;
	public GameObject	borders;
	
	public	float		dragSpeed	= 5.0f;
	
	private	Vector3		dragOrigin;
	private	Vector3		pos;
	private	Vector3		touch;
	private	Vector3		move;
	
	public static bool isDrag = false;
	

	void LateUpdate()
	{
		isDrag = false;
		
		if( GUIUtility.hotControl != 0 ) {
			return ;
		}
		
		if( ControlMoveTarget.isDrag ) {
			return ;
		}
		
		if(Input.GetMouseButtonDown(0)){
			dragOrigin = Input.mousePosition;
			return;
		}
		
		if(Input.touchCount > 0)
		{
			if(Input.GetTouch(0).phase == TouchPhase.Began){
				dragOrigin = new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 0);
				return;
			}
		}
		
		if(!Input.GetMouseButton(0))
		{
			if(Input.touchCount == 0){
				return;
			}
			if(Input.GetTouch(0).phase != TouchPhase.Moved){
				return;
			}
		}
		
		// A drag that starts on a point ControlMoveTarget reports as clickable does not pan while
		// ControlMoveTarget is enabled.
		if (ControlMoveTarget.IsClickAble(dragOrigin) && ControlMoveTarget.enable) {
			return;
		}
		
		if(Input.GetMouseButton(0)){
			pos = Camera.main.ScreenToViewportPoint(Input.mousePosition - dragOrigin);
		}else if(Input.touchCount > 0){
			touch = new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 0);
			pos = Camera.main.ScreenToViewportPoint(touch - dragOrigin);
		}
		
		move = Quaternion.Euler(transform.rotation.eulerAngles)
			* new Vector3( transform.right.x * -pos.x * dragSpeed, transform.forward.y * pos.y * dragSpeed, 0.0f);
		
		transform.localPosition += move;
		
		if(clamp){
			// The first clamped frame only looks up the tagged borders object. After that,
			// whenever it is off screen, the camera is eased back toward the follow helper.
			if(borders == null) {
				borders = GameObject.FindGameObjectWithTag("borders");
			} else if (!borders.renderer.isVisible) {
				transform.position = Vector3.Lerp(transform.position, 
					IsoCameraFollow.instance.helper.position, Time.deltaTime*3);
			}
		}
		
		// Resetting the origin each frame makes each move the delta since the previous frame
		// rather than since the press.
		dragOrigin = Input.mousePosition;
		isDrag = true;
	}
	
	bool RayCast(Vector3 point, out Vector3 res) {
		res = new Vector3();
		Ray ray = camera.ScreenPointToRay(point);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, Camera.mainCamera.far, Control.instance.groundMask)) {
			res = hit.point;
			return true;
		}
		return false;
	}

}
