// Stand-in for the Unity engine: the devices the host drives (Input, Camera) and ray casts against collider boxes (Physics).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27
	}

	public enum TouchPhase { Began, Moved }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>
	/// Mouse button 0 and keys, as the host sets them: SetMouse(position, held) and PressKey(key) before a
	/// frame; BeginFrame (called by Engine.Frame) works out what went down or up this frame. No touches.
	/// </summary>
	public static class Input
	{
		static Vector3 position;
		static bool held, heldThisFrame, down, up;
		static readonly List<KeyCode> pendingKeys = new List<KeyCode>();
		static readonly List<KeyCode> keys = new List<KeyCode>();

		/// <summary>Host hook: where the mouse is (screen pixels, y up from the bottom) and whether button 0 is held.</summary>
		public static void SetMouse(Vector3 screenPosition, bool buttonHeld){
			position = screenPosition;
			held = buttonHeld;
		}

		/// <summary>Host hook: the key is held (and down) for the next frame only.</summary>
		public static void PressKey(KeyCode key){
			if (!pendingKeys.Contains(key)){
				pendingKeys.Add(key);
			}
		}

		/// <summary>Start of each frame (Engine.Frame calls it): button down/up and this frame's keys.</summary>
		public static void BeginFrame(){
			down = held && !heldThisFrame;
			up = !held && heldThisFrame;
			heldThisFrame = held;
			keys.Clear();
			keys.AddRange(pendingKeys);
			pendingKeys.Clear();
		}

		/// <summary>Host/test hook: mouse at the origin and released, no keys.</summary>
		public static void Reset(){
			position = Vector3.zero;
			held = heldThisFrame = down = up = false;
			keys.Clear();
			pendingKeys.Clear();
		}

		public static Vector3 mousePosition {
			get { return position; }
		}

		public static bool GetMouseButton(int button){
			return button == 0 && heldThisFrame;
		}

		public static bool GetMouseButtonDown(int button){
			return button == 0 && down;
		}

		public static bool GetMouseButtonUp(int button){
			return button == 0 && up;
		}

		public static bool GetKey(KeyCode key){
			return keys.Contains(key);
		}

		// A pressed key is held for one frame only, so it is down in that frame.
		public static bool GetKeyDown(KeyCode key){
			return GetKey(key);
		}

		public static int touchCount {
			get { return 0; }
		}

		public static Touch GetTouch(int index){
			throw new ArgumentException("Index out of bounds.");
		}
	}

	/// <summary>A perspective camera looking along its transform's +z, with a vertical field of view.</summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;

		public float far {
			get { return farClipPlane; }
		}

		/// <summary>The first enabled camera on an active scene object tagged MainCamera.</summary>
		public static Camera main {
			get {
				foreach (Camera c in FindObjectsOfType(typeof(Camera))){
					if (c.enabled && c.gameObject.CompareTag("MainCamera")){
						return c;
					}
				}
				return null;
			}
		}

		public static Camera mainCamera {
			get { return main; }
		}

		float TanHalf {
			get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f); }
		}

		static float Aspect {
			get { return (float)Screen.width / Screen.height; }
		}

		public Ray ScreenPointToRay(Vector3 screenPosition){
			float nx = screenPosition.x / Screen.width * 2f - 1f;
			float ny = screenPosition.y / Screen.height * 2f - 1f;
			var local = new Vector3(nx * TanHalf * Aspect, ny * TanHalf, 1f);
			var rotation = transform.rotation;
			var direction = rotation * local;
			var origin = transform.position + rotation * (local * nearClipPlane);
			return new Ray(origin, direction);
		}

		/// <summary>Screen pixels (y up from the bottom); z is the distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position){
			var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float z = local.z;
			if (Math.Abs(z) < 1e-6f){
				z = z < 0f ? -1e-6f : 1e-6f;
			}
			float nx = local.x / (z * TanHalf * Aspect);
			float ny = local.y / (z * TanHalf);
			return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, local.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position){
			return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
		}
	}

	public struct RaycastHit
	{
		internal Vector3 hitPoint;
		internal float hitDistance;
		internal Collider hitCollider;

		public Vector3 point { get { return hitPoint; } }
		public Collider collider { get { return hitCollider; } }
		public Transform transform { get { return hitCollider != null ? hitCollider.transform : null; } }
	}

	/// <summary>
	/// Ray casts against the enabled colliders of active scene objects, each taken as the world-aligned
	/// box around its collider box, filtered by the object's layer. As in Unity, a ray that starts
	/// inside a box does not hit it.
	/// </summary>
	public static class Physics
	{
		public const int DefaultRaycastLayers = -1;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers){
			var hits = Cast(ray, distance, layerMask);
			hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
			return hits.Count > 0;
		}

		/// <summary>Every hit along the ray, nearest first.</summary>
		public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers){
			return Cast(ray, distance, layerMask).ToArray();
		}

		static List<RaycastHit> Cast(Ray ray, float distance, int layerMask){
			var hits = new List<RaycastHit>();
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider))){
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0){
					continue;
				}
				Vector3 min, max;
				c.WorldBox(out min, out max);
				float t;
				if (Slab(ray.origin, ray.direction, min, max, out t) && t <= distance){
					hits.Add(new RaycastHit { hitPoint = ray.GetPoint(t), hitDistance = t, hitCollider = c });
				}
			}
			hits.Sort((a, b) => a.hitDistance.CompareTo(b.hitDistance));
			return hits;
		}

		static float Axis(Vector3 v, int i){
			return i == 0 ? v.x : i == 1 ? v.y : v.z;
		}

		/// <summary>Ray against an axis-aligned box: the entry distance, which must not be behind the origin.</summary>
		static bool Slab(Vector3 origin, Vector3 direction, Vector3 min, Vector3 max, out float enter){
			enter = float.NegativeInfinity;
			float exit = float.PositiveInfinity;
			int enterAxis = -1;
			for (int i = 0; i < 3; i++){
				float o = Axis(origin, i), d = Axis(direction, i), lo = Axis(min, i), hi = Axis(max, i);
				if (Math.Abs(d) < 1e-9f){
					if (o < lo || o > hi){
						return false;
					}
					continue;
				}
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				float near = Math.Min(t1, t2), farT = Math.Max(t1, t2);
				if (near > enter){
					enter = near;
					enterAxis = i;
				}
				exit = Math.Min(exit, farT);
			}
			if (enterAxis < 0 || enter > exit || enter < 0f){
				return false;
			}
			return true;
		}
	}
}
