// Stand-in for the Unity engine: the frame loop, coroutines, Time and the end-of-frame destroys. The host and tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds){
			this.seconds = seconds;
		}
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal object waitFor;
		internal float resumeTime;
		internal int resumeFrame;
	}

	public static class Time
	{
		/// <summary>
		/// deltaTime is a fixed, settable 0.02 here and Frame adds it to time each frame, unlike
		/// Unity, where deltaTime is measured per frame and Time's values are read-only.
		/// </summary>
		public static float deltaTime = 0.02f;
		public static float time;
		public static float timeSinceLevelLoad;
		public static int frameCount;
	}

	/// <summary>
	/// The engine's loop: the host and the tests call Frame() for each frame.
	/// </summary>
	public static class Engine
	{
		/// <summary>While true, new GameObjects are prefabs (assets), outside the scene.</summary>
		public static bool buildingAssets;
		/// <summary>Builds the scene again; Application.LoadLevel calls it at the end of the frame.</summary>
		public static Action sceneBuilder;
		public static bool quitRequested;

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static bool inEndOfFrame;
		internal static int pendingLevel = -1;

		internal static void Register(GameObject go){
			objects.Add(go);
		}

		internal static IEnumerable<GameObject> SceneObjects(){
			foreach (var go in objects.ToArray()){
				if (go.InScene){
					yield return go;
				}
			}
		}

		/// <summary>Runs Awake on every behaviour of an active scene object and its children that has not had it.</summary>
		internal static void Activate(GameObject go){
			if (!go.InScene || !go.activeInHierarchy){
				return;
			}
			foreach (var c in go.components.ToArray()){
				if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed){
					Awake(mb);
				}
			}
			for (int i = 0; i < go.transform.childCount; i++){
				Activate(go.transform.GetChild(i).gameObject);
			}
		}

		internal static void Awake(MonoBehaviour mb){
			mb.awoken = true;
			behaviours.Add(mb);
			Invoke(mb, "Awake");
		}

		static void Invoke(MonoBehaviour mb, string methodName){
			for (var t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType){
				var m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null){
					Call(mb, m, null);
					return;
				}
			}
		}

		/// <summary>Calls a script's method; an exception is logged and the frame goes on, as in Unity.</summary>
		internal static object Call(object target, MethodInfo method, object[] args){
			try{
				var result = method.Invoke(target, args);
				if (result is IEnumerator routine && target is MonoBehaviour mb && method.Name == "Start"){
					StartCoroutine(mb, routine, null);
				}
				return result;
			}catch (TargetInvocationException e){
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		static bool Live(MonoBehaviour mb){
			return !mb.destroyed && mb.gameObject.InScene && mb.gameObject.activeInHierarchy;
		}

		public static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName){
			var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			if (!Live(owner)){
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				co.done = true;
				return co;
			}
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string methodName){
			foreach (var co in coroutines){
				if (co.owner == (object)owner && (methodName == null || co.methodName == methodName)){
					co.done = true;
				}
			}
		}

		static void Step(Coroutine co){
			bool more;
			try{
				more = co.routine.MoveNext();
			}catch (Exception e){
				Debug.LogException(e);
				more = false;
			}
			if (!more){
				co.done = true;
				return;
			}
			co.waitFor = co.routine.Current;
			// The end of this frame, unless the wait began there; anything else waits for a later frame.
			co.resumeFrame = co.waitFor is WaitForEndOfFrame && !inEndOfFrame ? Time.frameCount : Time.frameCount + 1;
			if (co.waitFor is WaitForSeconds w){
				co.resumeTime = Time.time + w.seconds;
			}
		}

		static bool Ready(Coroutine co, bool endOfFrame){
			if (co.waitFor is WaitForEndOfFrame){
				return endOfFrame && Time.frameCount >= co.resumeFrame;
			}
			if (endOfFrame){
				return false;
			}
			if (co.waitFor is WaitForSeconds){
				return Time.time >= co.resumeTime;
			}
			if (co.waitFor is Coroutine inner){
				return inner.done;
			}
			if (co.waitFor is WWW www){
				return www.isDone;
			}
			// WaitForFixedUpdate has no fixed step here and resumes on the next frame like a null
			// yield, unlike Unity, which resumes it after the next fixed update.
			return Time.frameCount >= co.resumeFrame;
		}

		static void RunCoroutines(bool endOfFrame){
			inEndOfFrame = endOfFrame;
			bool progress = true;
			var stepped = new HashSet<Coroutine>();
			while (progress){
				progress = false;
				foreach (var co in coroutines.ToArray()){
					if (co.done || stepped.Contains(co)){
						continue;
					}
					if (!Live(co.owner)){
						co.done = true;
						continue;
					}
					if (Ready(co, endOfFrame)){
						stepped.Add(co);
						Step(co);
						progress = true;
					}
				}
			}
			coroutines.RemoveAll(c => c.done);
			inEndOfFrame = false;
		}

		static void ForEachBehaviour(string methodName, Action<MonoBehaviour> before = null){
			foreach (var mb in behaviours.ToArray()){
				if (mb.enabled && mb.started && Live(mb)){
					before?.Invoke(mb);
					Invoke(mb, methodName);
				}
			}
		}

		/// <summary>One frame: Start, Update, coroutines, LateUpdate, OnGUI, end-of-frame coroutines, destroys, level load.</summary>
		public static void Frame(){
			Time.frameCount++;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			Input.BeginFrame();
			foreach (var mb in behaviours.ToArray()){
				if (!mb.started && mb.enabled && Live(mb)){
					mb.started = true;
					Invoke(mb, "Start");
				}
			}
			// Frame sends no FixedUpdate, unlike Unity, which calls it on its own fixed time step.
			ForEachBehaviour("Update");
			RunCoroutines(false);
			ForEachBehaviour("LateUpdate");
			GUI.BeginFrame();
			// OnGUI runs once per behaviour per frame here, while Unity calls it several times a
			// frame, once per GUI event such as Layout and Repaint.
			ForEachBehaviour("OnGUI", mb => GUI.BeginOnGUI());
			GUI.EndFrame();
			RunCoroutines(true);
			foreach (var pending in pendingDestroys.ToArray()){
				if (pending.Value <= Time.time){
					pendingDestroys.Remove(pending);
					DestroyNow(pending.Key);
				}
			}
			behaviours.RemoveAll(b => b.destroyed);
			objects.RemoveAll(o => o.destroyed);
			if (pendingLevel >= 0){
				pendingLevel = -1;
				Clear();
				Time.timeSinceLevelLoad = 0;
				sceneBuilder?.Invoke();
			}
		}

		internal static void ScheduleDestroy(Object obj, float t){
			pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj){
			if (obj is GameObject go){
				while (go.transform.childCount > 0){
					var child = go.transform.GetChild(go.transform.childCount - 1);
					child.AttachTo(null);
					DestroyNow(child.gameObject);
				}
				go.transform.AttachTo(null);
				foreach (var c in go.components){
					if (c is MonoBehaviour mb && mb.awoken) Invoke(mb, "OnDestroy");
					c.destroyed = true;
				}
			}else if (obj is Component c && !(obj is Transform)){
				if (c is MonoBehaviour mb && mb.awoken) Invoke(mb, "OnDestroy");
				c.gameObject.components.Remove(c);
			}
			obj.destroyed = true;
		}

		/// <summary>Destroys every scene object and coroutine (not the prefabs).</summary>
		public static void Clear(){
			foreach (var go in objects.ToArray()){
				if (go.InScene && go.transform.parent == null){
					DestroyNow(go);
				}
			}
			pendingDestroys.Clear();
			foreach (var co in coroutines){
				co.done = true;
			}
			coroutines.Clear();
			behaviours.RemoveAll(b => b.destroyed);
			objects.RemoveAll(o => o.destroyed);
		}

		/// <summary>Destroys everything, prefabs too, and sets the clock back: a fresh engine for a test.</summary>
		public static void Reset(){
			Clear();
			foreach (var go in objects.ToArray()){
				DestroyNow(go);
			}
			objects.Clear();
			behaviours.Clear();
			Time.time = 0;
			Time.timeSinceLevelLoad = 0;
			Time.frameCount = 0;
			quitRequested = false;
			pendingLevel = -1;
		}
	}
}
