// Stand-in for the Unity engine: Object, the base of everything the engine keeps (lifetime, Instantiate, Destroy, Find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		internal int id = ++lastId;
		internal bool destroyed;
		string objectName = string.Empty;

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		static bool IsNull(Object o){
			return (object)o == null || o.destroyed;
		}

		public static implicit operator bool(Object o){
			return !IsNull(o);
		}

		public static bool operator ==(Object a, Object b){
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn){
				return an && bn;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b){
			return !(a == b);
		}

		public override bool Equals(object other){
			return other is Object o ? this == o : other == null && destroyed;
		}

		public override int GetHashCode(){
			return id;
		}

		public override string ToString(){
			return name + " (" + GetType().Name + ")";
		}

		public static void Destroy(Object obj){
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t){
			if (IsNull(obj)){
				return;
			}
			Engine.ScheduleDestroy(obj, t);
		}

		public static Object[] FindObjectsOfType(Type type){
			var found = new List<Object>();
			foreach (var go in Engine.SceneObjects()){
				if (!go.activeInHierarchy){
					continue;
				}
				if (type.IsAssignableFrom(typeof(GameObject))){
					found.Add(go);
				}
				foreach (var c in go.components){
					if (type.IsInstanceOfType(c)){
						found.Add(c);
					}
				}
			}
			var result = (Object[])Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++){
				result[i] = found[i];
			}
			return result;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation){
			return Cloner.Clone(original, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object {
			return (T)Cloner.Clone(original, null, null);
		}
	}

	/// <summary>
	/// Copies objects as Unity's Instantiate does: components anew (field initialisers run), then
	/// their serialized fields, deep for [Serializable] values, with references inside the copied
	/// hierarchy pointed at the copies.
	/// </summary>
	static class Cloner
	{
		public static Object Clone(Object original, Vector3? position, Quaternion? rotation){
			// The cast accepts only a GameObject, so a component passed in throws
			// InvalidCastException here. Unity instead clones that component's whole object and
			// returns the copied component.
			var go = (GameObject)original;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var root = CopyHierarchy(go, null, map);
			root.transform.localPosition = position ?? go.transform.position;
			root.transform.localRotation = rotation ?? go.transform.rotation;
			foreach (var pair in new List<KeyValuePair<object, object>>(map)){
				if (pair.Key is Component source && !(source is Transform)){
					CopyFields(source, pair.Value, source.GetType(), map);
				}
			}
			root.name = go.name + "(Clone)";
			Engine.Activate(root);
			return root;
		}

		static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<object, object> map){
			var copy = new GameObject(source.name, true);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.activeSelf = source.activeSelf;
			map[source] = copy;
			map[source.transform] = copy.transform;
			if (parent != null){
				copy.transform.AttachTo(parent);
			}
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (var c in source.components){
				if (c is Transform){
					continue;
				}
				var cc = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(cc);
				map[c] = cc;
			}
			for (int i = 0; i < source.transform.childCount; i++){
				CopyHierarchy(source.transform.GetChild(i).gameObject, copy.transform, map);
			}
			copy.isAsset = false;
			return copy;
		}

		static void CopyFields(object source, object target, Type type, Dictionary<object, object> map){
			for (var t = type; t != null && t != typeof(object); t = t.BaseType){
				if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)){
					break;
				}
				bool engineType = t.Namespace == "UnityEngine";
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)){
					if (f.IsInitOnly || f.IsNotSerialized){
						continue;
					}
					if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null){
						continue;
					}
					if (!engineType && !Serializable(f.FieldType)){
						continue;
					}
					f.SetValue(target, CopyValue(f.GetValue(source), map));
				}
			}
		}

		static bool Serializable(Type t){
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)){
				return true;
			}
			if (t.IsArray){
				return Serializable(t.GetElementType());
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)){
				return Serializable(t.GetGenericArguments()[0]);
			}
			if (t.IsValueType){
				return t.Namespace == "UnityEngine" || t.IsSerializable;
			}
			return t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t);
		}

		static object CopyValue(object value, Dictionary<object, object> map){
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum){
				return value;
			}
			if (value is Object o){
				return map.TryGetValue(o, out var mapped) ? mapped : o;
			}
			if (value is Array array){
				var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++){
					copy.SetValue(CopyValue(array.GetValue(i), map), i);
				}
				return copy;
			}
			if (value is IList list){
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (var item in list){
					copy.Add(CopyValue(item, map));
				}
				return copy;
			}
			var type = value.GetType();
			if ((type.IsValueType && type.Namespace == "UnityEngine") || !type.IsSerializable){
				return value;
			}
			var result = Activator.CreateInstance(type, true);
			CopyFields(value, result, type, map);
			return result;
		}
	}
}
