// Stand-in for the Unity engine: placeholders for art, sound, animation and colliders. They hold data only; nothing is drawn, played or simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height){
			this.width = width;
			this.height = height;
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		// Per-property values, kept in parallel lists.
		List<string> offsetNames = new List<string>();
		List<Vector2> offsets = new List<Vector2>();
		List<string> scaleNames = new List<string>();
		List<Vector2> scales = new List<Vector2>();

		public Material(){
		}

		public Material(Material source){
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
			offsetNames = new List<string>(source.offsetNames);
			offsets = new List<Vector2>(source.offsets);
			scaleNames = new List<string>(source.scaleNames);
			scales = new List<Vector2>(source.scales);
		}

		static void Put<T>(List<string> names, List<T> values, string propertyName, T value){
			int i = names.IndexOf(propertyName);
			if (i < 0){
				names.Add(propertyName);
				values.Add(value);
			}else{
				values[i] = value;
			}
		}

		static T Get<T>(List<string> names, List<T> values, string propertyName, T fallback){
			int i = names.IndexOf(propertyName);
			return i < 0 ? fallback : values[i];
		}

		public void SetTextureOffset(string propertyName, Vector2 offset){
			Put(offsetNames, offsets, propertyName, offset);
		}

		public Vector2 GetTextureOffset(string propertyName){
			return Get(offsetNames, offsets, propertyName, new Vector2(0f, 0f));
		}

		public void SetTextureScale(string propertyName, Vector2 scale){
			Put(scaleNames, scales, propertyName, scale);
		}

		public Vector2 GetTextureScale(string propertyName){
			return Get(scaleNames, scales, propertyName, new Vector2(1f, 1f));
		}

		public void SetColor(string propertyName, Color value){
			if (propertyName == "_Color"){
				color = value;
			}
		}
	}

	public class TextAsset : Object
	{
		public string text = string.Empty;

		public TextAsset(string text){
			this.text = text;
		}
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material shared;
		// The copy this renderer made of its material on the first get of `material`.
		Material instance;
		int instanceOwner;

		public Material sharedMaterial {
			get { return shared; }
			set { shared = value; }
		}

		/// <summary>As in Unity, the first get gives the renderer its own copy of the shared material.</summary>
		public Material material {
			get {
				if (instance == null || instanceOwner != id || !ReferenceEquals(instance, shared)){
					instance = shared != null ? new Material(shared) : new Material();
					instance.name = (shared != null ? shared.name : "Default-Material") + " (Instance)";
					instanceOwner = id;
					shared = instance;
				}
				return instance;
			}
			set { shared = value; }
		}

		public bool isVisible {
			get { return enabled && gameObject.activeInHierarchy; }
		}
	}

	public class AudioClip : Object
	{
		float clipLength;

		public AudioClip(string name, float length){
			this.name = name;
			clipLength = length;
		}

		public float length {
			get { return clipLength; }
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		bool playing;
		float startClock;
		float position;

		float Position(){
			return position + Math.Max(0f, Time.time - startClock);
		}

		public void Play(){
			if (clip == null){
				return;
			}
			// A paused clip resumes; a playing or finished one starts again.
			if (playing || position >= clip.length){
				position = 0f;
			}
			playing = true;
			startClock = Time.time;
		}

		public void Pause(){
			if (playing){
				position = Position();
				playing = false;
			}
		}

		public void PlayOneShot(AudioClip clip){
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}

	public class GUITexture : Behaviour
	{
	}

	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public class AnimationClip : Object
	{
		float clipLength;
		public WrapMode wrapMode;

		public AnimationClip(string name, float length){
			this.name = name;
			clipLength = length;
		}

		public float length {
			get { return clipLength; }
		}
	}

	/// <summary>
	/// One clip's playback on an Animation. Its time is worked out from the game clock since it was
	/// last set, so no per-frame tick is needed.
	/// </summary>
	[Serializable]
	public class AnimationState
	{
		public AnimationClip clip;
		public string name;
		public WrapMode wrapMode;
		internal bool playing;
		float baseTime;
		float baseClock;
		float stateSpeed = 1f;

		public float length {
			get { return clip != null ? clip.length : 0f; }
		}

		bool Loops {
			get { return wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever; }
		}

		float Raw(){
			return baseTime + Math.Max(0f, Time.time - baseClock) * stateSpeed;
		}

		/// <summary>
		/// Ends a clip that does not loop once its time has run past either end (its time goes back to 0),
		/// judged only after game time has passed since the time was last set, as Unity judges it at its
		/// next animation update.
		/// </summary>
		internal void Refresh(){
			if (!playing || Loops || Time.time <= baseClock){
				return;
			}
			float t = Raw();
			if ((stateSpeed > 0f && t >= length) || (stateSpeed < 0f && t <= 0f)){
				playing = false;
				baseTime = 0f;
				baseClock = Time.time;
			}
		}

		public bool enabled {
			get { Refresh(); return playing; }
		}

		public float time {
			get {
				Refresh();
				if (!playing){
					return baseTime;
				}
				float t = Raw();
				if (wrapMode == WrapMode.ClampForever){
					t = Mathf.Clamp(t, 0f, length);
				}
				return t;
			}
			set {
				Refresh();
				baseTime = value;
				baseClock = Time.time;
			}
		}

		public float speed {
			set {
				float t = time;
				baseTime = t;
				baseClock = Time.time;
				stateSpeed = value;
			}
		}

		internal void Start(){
			Refresh();
			if (!playing){
				playing = true;
				baseClock = Time.time;
			}
		}

		internal void Stop(){
			playing = false;
			baseTime = 0f;
			baseClock = Time.time;
		}
	}

	/// <summary>
	/// Named clips (the host adds them with AddClip). Play and CrossFade stop the other clips and start
	/// the named one from its state's time (0 unless a script set it); it plays until its length has run
	/// at its speed, or for ever when it loops.
	/// </summary>
	public class Animation : Behaviour
	{
		List<AnimationState> states = new List<AnimationState>();
		WrapMode mode = WrapMode.Default;

		public WrapMode wrapMode {
			get { return mode; }
			set {
				mode = value;
				foreach (var s in states){
					s.wrapMode = value;
				}
			}
		}

		public void AddClip(AnimationClip clip, string newName){
			var state = new AnimationState {
				clip = clip,
				name = newName,
				wrapMode = clip != null && clip.wrapMode != WrapMode.Default ? clip.wrapMode : mode
			};
			int i = IndexOf(newName);
			if (i >= 0){
				states[i] = state;
			}else{
				states.Add(state);
			}
		}

		int IndexOf(string stateName){
			for (int i = 0; i < states.Count; i++){
				if (states[i].name == stateName){
					return i;
				}
			}
			return -1;
		}

		public AnimationState this[string name] {
			get {
				int i = IndexOf(name);
				return i < 0 ? null : states[i];
			}
		}

		public bool isPlaying {
			get {
				foreach (var s in states){
					if (s.enabled){
						return true;
					}
				}
				return false;
			}
		}

		public bool IsPlaying(string name){
			var s = this[name];
			return s != null && s.enabled;
		}

		public bool Play(string animation){
			int index = IndexOf(animation);
			if (index < 0){
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			for (int i = 0; i < states.Count; i++){
				if (i != index){
					states[i].Stop();
				}
			}
			states[index].Start();
			return true;
		}

		public void CrossFade(string animation, float fadeLength = 0.3f){
			Play(animation);
		}
	}

	public static class RenderSettings
	{
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static Material skybox;
	}

	public class Collider : Component
	{
		public bool enabled = true;

		/// <summary>The collider's box in its transform's space: centre and size.</summary>
		internal virtual void LocalBox(out Vector3 center, out Vector3 size){
			center = Vector3.zero;
			size = Vector3.one;
		}

		/// <summary>The world axis-aligned box that holds the collider's box.</summary>
		internal void WorldBox(out Vector3 min, out Vector3 max){
			Vector3 c, s;
			LocalBox(out c, out s);
			min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
			for (int i = 0; i < 8; i++){
				var corner = new Vector3(
					c.x + ((i & 1) == 0 ? -0.5f : 0.5f) * s.x,
					c.y + ((i & 2) == 0 ? -0.5f : 0.5f) * s.y,
					c.z + ((i & 4) == 0 ? -0.5f : 0.5f) * s.z);
				var w = transform.TransformPoint(corner);
				min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y), Math.Min(min.z, w.z));
				max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y), Math.Max(max.z, w.z));
			}
		}

		/// <summary>A capsule's box: height along the axis (0 x, 1 y, 2 z), twice the radius across.</summary>
		internal static Vector3 CapsuleSize(float radius, float height, int direction){
			float across = radius * 2f;
			float along = Math.Max(height, across);
			return new Vector3(direction == 0 ? along : across, direction == 1 ? along : across, direction == 2 ? along : across);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override void LocalBox(out Vector3 boxCenter, out Vector3 boxSize){
			boxCenter = center;
			boxSize = size;
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;

		internal override void LocalBox(out Vector3 boxCenter, out Vector3 boxSize){
			boxCenter = center;
			boxSize = CapsuleSize(radius, height, direction);
		}
	}

	public enum CollisionFlags { Below = 4 }

	/// <summary>Moves its transform by exactly the motion asked for; always on the ground.</summary>
	public class CharacterController : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;

		public CollisionFlags Move(Vector3 motion){
			transform.position = transform.position + motion;
			return CollisionFlags.Below;
		}

		internal override void LocalBox(out Vector3 boxCenter, out Vector3 boxSize){
			boxCenter = center;
			boxSize = CapsuleSize(radius, height, 1);
		}
	}
}
