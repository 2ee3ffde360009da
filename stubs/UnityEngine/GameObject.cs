// Stand-in for the Unity engine: GameObject, its components, activation and messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset;
		bool selfActive = true;
		Transform ownTransform;

		public string tag = "Untagged";
		/// <summary>
		/// Any int is accepted here, while Unity rejects layers outside 0 to 31.
		/// </summary>
		public int layer;

		public GameObject(string name) : this(name, Engine.buildingAssets){
		}

		internal GameObject(string name, bool asset){
			this.name = name;
			isAsset = asset;
			ownTransform = new Transform();
			Attach(ownTransform);
			Engine.Register(this);
		}

		internal void Attach(Component c){
			c.owner = this;
			c.name = name;
			components.Add(c);
		}

		public override string name {
			get { return base.name; }
			set {
				base.name = value;
				foreach (var c in components){
					c.name = value;
				}
			}
		}

		public Transform transform {
			get { return ownTransform; }
		}

		public GameObject gameObject {
			get { return this; }
		}

		public bool activeSelf {
			get { return selfActive; }
			internal set { selfActive = value; }
		}

		public bool activeInHierarchy {
			get {
				for (var t = ownTransform; t != null; t = t.parent){
					if (!t.gameObject.selfActive){
						return false;
					}
				}
				return true;
			}
		}

		/// <summary>True while the object is a prefab (an asset) and not part of the scene.</summary>
		internal bool InScene {
			get { return !destroyed && !ownTransform.root.gameObject.isAsset; }
		}

		/// <summary>
		/// Turning an object off here only clears the flag, while Unity also calls OnDisable on its
		/// enabled scripts.
		/// </summary>
		public void SetActive(bool value){
			selfActive = value;
			if (value){
				Engine.Activate(this);
			}
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type){
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true)){
				if (GetComponent(req.type) == null){
					AddComponent(req.type);
				}
			}
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (c is MonoBehaviour mb && InScene && activeInHierarchy){
				Engine.Awake(mb);
			}
			return c;
		}

		public Component GetComponent(Type type){
			foreach (var c in components){
				if (!c.destroyed && type.IsInstanceOfType(c)){
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>() where T : Component {
			return (T)GetComponent(typeof(T));
		}

		public T GetComponentInChildren<T>() where T : Component {
			foreach (var c in GetComponentsInChildren<T>()){
				return c;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component {
			var list = new List<T>();
			Collect(ownTransform, list, includeInactive);
			return list.ToArray();
		}

		static void Collect<T>(Transform t, List<T> list, bool includeInactive) where T : Component {
			if (!includeInactive && !t.gameObject.activeInHierarchy){
				return;
			}
			foreach (var c in t.gameObject.components){
				if (!c.destroyed && c is T tc){
					list.Add(tc);
				}
			}
			for (int i = 0; i < t.childCount; i++){
				Collect(t.GetChild(i), list, includeInactive);
			}
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver){
			if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver){
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public void SendMessage(string methodName, SendMessageOptions options){
			SendMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver){
			if (!Broadcast(this, methodName, parameter) && options == SendMessageOptions.RequireReceiver){
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
			}
		}

		static bool Broadcast(GameObject go, string methodName, object parameter){
			if (go.destroyed || !go.activeInHierarchy){
				return false;
			}
			bool received = go.Deliver(methodName, parameter);
			var children = new List<Transform>();
			for (int i = 0; i < go.transform.childCount; i++){
				children.Add(go.transform.GetChild(i));
			}
			foreach (var child in children){
				received |= Broadcast(child.gameObject, methodName, parameter);
			}
			return received;
		}

		bool Deliver(string methodName, object value){
			bool received = false;
			foreach (var c in components.ToArray()){
				if (!(c is MonoBehaviour) || c.destroyed){
					continue;
				}
				var method = FindMethod(c.GetType(), methodName, value);
				if (method == null){
					continue;
				}
				received = true;
				var args = method.GetParameters().Length == 0 ? null : new object[] { value };
				Engine.Call(c, method, args);
			}
			return received;
		}

		static MethodInfo FindMethod(Type type, string name, object value){
			MethodInfo noArgs = null;
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType){
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)){
					if (m.Name != name){
						continue;
					}
					var ps = m.GetParameters();
					if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))){
						return m;
					}
					if (ps.Length == 0 && noArgs == null){
						noArgs = m;
					}
				}
			}
			return noArgs;
		}

		public static GameObject Find(string name){
			foreach (var go in Engine.SceneObjects()){
				if (go.name == name && go.activeInHierarchy){
					return go;
				}
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag){
			foreach (var go in Engine.SceneObjects()){
				if (go.tag == tag && go.activeInHierarchy){
					return go;
				}
			}
			return null;
		}

		/// <summary>
		/// Compares the strings only, while Unity also reports an error when the tag is not
		/// defined.
		/// </summary>
		public bool CompareTag(string value){
			return tag == value;
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
	}
}
