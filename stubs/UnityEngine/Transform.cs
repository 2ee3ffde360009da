// Stand-in for the Unity engine: Transform, the position, rotation and scale of an object through its parents.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only Self is declared here; Unity also has Space.World with value 0, which cannot be named
	/// against this stub.
	/// </summary>
	public enum Space { Self = 1 }

	public class Transform : Component, IEnumerable
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		Transform parentTransform;
		readonly List<Transform> children = new List<Transform>();

		public Transform parent {
			get { return parentTransform; }
			set {
				var p = position;
				var r = rotation;
				var s = lossyScale;
				AttachTo(value);
				position = p;
				rotation = r;
				var ps = parentTransform != null ? parentTransform.lossyScale : Vector3.one;
				localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
				if (value != null && gameObject.InScene && gameObject.activeInHierarchy){
					Engine.Activate(gameObject);
				}
			}
		}

		internal void AttachTo(Transform value){
			if (parentTransform != null){
				parentTransform.children.Remove(this);
			}
			parentTransform = value;
			if (value != null){
				value.children.Add(this);
			}
		}

		public Transform root {
			get { return parentTransform == null ? this : parentTransform.root; }
		}

		public int childCount {
			get { return children.Count; }
		}

		public Transform GetChild(int index){
			return children[index];
		}

		public IEnumerator GetEnumerator(){
			return new List<Transform>(children).GetEnumerator();
		}

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale {
			get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformPoint(Vector3 point){
			var p = localPosition + localRotation * Vector3.Scale(localScale, point);
			return parentTransform == null ? p : parentTransform.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point){
			var p = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
			p = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
		}

		public Vector3 TransformDirection(Vector3 direction){
			return rotation * direction;
		}

		public void Translate(Vector3 translation, Space relativeTo = Space.Self){
			position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
		}

		public void Translate(float x, float y, float z, Space relativeTo = Space.Self){
			Translate(new Vector3(x, y, z), relativeTo);
		}

		public void Rotate(Vector3 eulerAngles, Space relativeTo = Space.Self){
			if (relativeTo == Space.Self){
				localRotation = localRotation * Quaternion.Euler(eulerAngles);
			}else{
				rotation = Quaternion.Euler(eulerAngles) * rotation;
			}
		}

		public void Rotate(float x, float y, float z, Space relativeTo = Space.Self){
			Rotate(new Vector3(x, y, z), relativeTo);
		}

		public void LookAt(Vector3 worldPosition){
			var direction = worldPosition - position;
			if (direction != Vector3.zero){
				rotation = Quaternion.LookRotation(direction, Vector3.up);
			}
		}

		public void LookAt(Transform target){
			LookAt(target.position);
		}
	}
}
