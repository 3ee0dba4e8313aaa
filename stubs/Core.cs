// Stand-in for the Unity engine's object model (UnityEngine): objects, components, transforms,
// behaviours with their message methods, coroutines and the frame loop, with simulated time. No
// rendering, physics or audio. The Engine class is the host's side: it runs frames and resets state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; }

		internal virtual bool Gone { get { return destroyed; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.Gone; }

		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static T Instantiate<T>(T original) where T : Object
		{
			return Engine.Clone(original, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return Engine.Clone(original, (Transform t) => { t.position = position; t.rotation = rotation; });
		}

		public static void Destroy(Object obj, float t = 0f)
		{
			if (!IsNull(obj)) Engine.pendingDestroys.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			// This stub moves the whole root of the given object's hierarchy; Unity accepts only
			// root objects here and warns otherwise.
			go.transform.root.gameObject.scene = SceneManager.dontDestroyScene;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return FindObjectsOfType<T>().FirstOrDefault();
		}

		/// <summary>
		/// The active objects' components of that type, in the order the objects were made.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Engine.objects.Where(go => go.activeInHierarchy && go.InScene).SelectMany(go => go.GetComponents<T>()).ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Scene scene;
		internal bool isPrefab;
		bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			scene = SceneManager.SceneForNewObjects();
			// Every object in this stub gets a RectTransform; in Unity, only UI objects have one
			// and others get a plain Transform.
			components.Add(new RectTransform { gameObject = this });
			Engine.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		internal bool InScene
		{
			get { GameObject root = transform.root.gameObject; return !root.isPrefab && root.scene.name != null; }
		}

		public void SetActive(bool value)
		{
			active = value;
			// Activation here only runs Awake on behaviours that have not yet woken; OnEnable and
			// OnDisable are never called, unlike Unity.
			if (value) Engine.AwakeHierarchy(this);
		}

		internal void SetActiveQuiet(bool value) { active = value; }

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T t && !c.destroyed) return t;
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			return components.Where(c => !c.destroyed).OfType<T>().ToArray();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T { gameObject = this };
			components.Add(c);
			if (activeInHierarchy && InScene) Engine.Awake(c);
			return c;
		}

		public static GameObject Find(string name)
		{
			return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy && o.InScene && !o.Gone);
		}

		/// <summary>
		/// Calls the named method on every MonoBehaviour of this object, whatever its access.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (MonoBehaviour b in GetComponents<MonoBehaviour>())
			{
				MethodInfo m = Engine.FindMethod(b.GetType(), methodName, value == null ? 0 : 1);
				// A method that no behaviour has is skipped silently here; Unity's SendMessage
				// logs an error by default when nothing receives it.
				if (m != null) m.Invoke(b, value == null ? null : new object[] { value });
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		internal override bool Gone { get { return destroyed || gameObject.destroyed; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion rotation = Quaternion.identity;

		public Vector3 position
		{
			// World position is the parent's position plus the local one, ignoring parent rotation
			// and scale, which Unity includes.
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 world = position;
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (newParent != null) newParent.children.Add(this);
			if (worldPositionStays) position = world;
		}

		public Transform Find(string childName)
		{
			// Matches only direct children by exact name; Unity's Transform.Find also takes
			// slash-separated paths.
			return children.FirstOrDefault(c => c.name == childName && !c.Gone);
		}

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;

		public Vector2 anchoredPosition
		{
			// This is just localPosition's x and y; in Unity, anchoredPosition is measured from
			// the anchors and depends on anchor and pivot settings.
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal bool done;
		internal int resumeFrame;
		internal float resumeTime;
		internal bool atEndOfFrame;
		internal Coroutine waitingOn;

		internal bool Ready
		{
			get { return waitingOn != null ? waitingOn.done : Time.frameCount >= resumeFrame && Time.time >= resumeTime; }
		}

		/// <summary>
		/// Runs the routine up to its next yield and records what it waits for.
		/// </summary>
		internal void Step()
		{
			waitingOn = null;
			atEndOfFrame = false;
			if (!routine.MoveNext())
			{
				done = true;
				return;
			}
			object current = routine.Current;
			resumeFrame = Time.frameCount + 1;
			resumeTime = 0;
			if (current is WaitForSeconds w) resumeTime = Time.time + w.seconds;
			else if (current is WaitForEndOfFrame) atEndOfFrame = true;
			else if (current is Coroutine c) waitingOn = c;
			else if (current is IEnumerator e) waitingOn = owner.StartCoroutine(e);
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine { routine = routine, owner = this };
			Engine.coroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in Engine.coroutines) if (c.routine == routine) c.done = true;
		}
	}

	/// <summary>
	/// The host's side of the stand-in: the frame loop, the object registry and a reset to a clean
	/// engine. A frame: pending scene loads, Start, Update, FixedUpdate, coroutines, end-of-frame
	/// coroutines, then deferred destroys.
	/// </summary>
	public static class Engine
	{
		public const float FrameStep = 0.02f;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<KeyValuePair<float, Object>> pendingDestroys = new List<KeyValuePair<float, Object>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		/// <summary>
		/// Forgets every object, scene, coroutine, key and timer; saved settings stay (PlayerPrefs).
		/// </summary>
		public static void Reset()
		{
			foreach (GameObject go in objects) go.destroyed = true;
			objects.Clear();
			coroutines.Clear();
			pendingDestroys.Clear();
			SceneManager.Reset();
			Time.Reset();
			Input.Reset();
			Application.platform = RuntimePlatform.LinuxPlayer;
			Application.openedURLs.Clear();
			AndroidJavaObject.installedPackages.Clear();
			Camera.main.orthographicSize = 5;
		}

		/// <summary>
		/// A prefab: belongs to no scene, gets no messages until it is instantiated.
		/// </summary>
		public static GameObject NewPrefab(string name)
		{
			GameObject go = new GameObject(name);
			go.isPrefab = true;
			return go;
		}

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count; i++) RunFrame();
		}

		public static void RunSeconds(float seconds)
		{
			RunFrames((int)Math.Ceiling(seconds / FrameStep));
		}

		public static void RunFrame()
		{
			// Every frame advances exactly FrameStep seconds, whereas Unity's frame times vary.
			Time.Advance(FrameStep);
			Input.BeginFrame();
			SceneManager.ProcessPending();
			List<MonoBehaviour> behaviours = LiveBehaviours();
			foreach (MonoBehaviour b in behaviours) if (!b.started && b.awoken && b.enabled && Live(b))
			{
				b.started = true;
				Call(b, "Start");
			}
			// What a Start makes starts next frame, so the same list serves Update and FixedUpdate.
			foreach (string message in new[] { "Update", "FixedUpdate" })
			{
				// FixedUpdate runs once per frame after Update here; Unity runs it on its own
				// fixed timestep before Update, zero or more times per frame.
				foreach (MonoBehaviour b in behaviours) if (b.started && b.enabled && Live(b)) Call(b, message);
			}
			RunCoroutines(false);
			RunCoroutines(true);
			Input.EndFrame();
			foreach (KeyValuePair<float, Object> d in pendingDestroys.ToList())
			{
				if (d.Key <= Time.time)
				{
					pendingDestroys.Remove(d);
					DestroyNow(d.Value);
				}
			}
		}

		static bool Live(Component c) { return !c.Gone && c.gameObject.activeInHierarchy && c.gameObject.InScene; }

		static List<MonoBehaviour> LiveBehaviours()
		{
			return objects.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToList())
			{
				if (!c.done && !Live(c.owner)) c.done = true;
				if (!c.done && c.atEndOfFrame == endOfFrame && (endOfFrame || c.Ready)) c.Step();
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
				go.destroyed = true;
				objects.Remove(go);
				go.transform.SetParent(null, false);
			}
			else if (obj is Component c)
			{
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
		}

		internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
		{
			string key = type.FullName + "." + name + parameterCount;
			if (!methods.TryGetValue(key, out MethodInfo found))
			{
				for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					found = t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount);
				}
				methods[key] = found;
			}
			return found;
		}

		static void Call(MonoBehaviour b, string message)
		{
			MethodInfo m = FindMethod(b.GetType(), message, 0);
			if (m == null) return;
			try
			{
				m.Invoke(b, null);
			}
			catch (TargetInvocationException e)
			{
				// An exception from a message is rethrown and ends the frame; Unity logs it and
				// goes on with the other scripts.
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		internal static void Awake(Component c)
		{
			if (c is MonoBehaviour b && !b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake");
			}
		}

		internal static void AwakeHierarchy(GameObject go)
		{
			if (!go.activeInHierarchy || !go.InScene) return;
			foreach (Component c in go.components.ToList()) Awake(c);
			foreach (Transform child in go.transform.children.ToList()) AwakeHierarchy(child.gameObject);
		}

		/// <summary>
		/// Clones the whole hierarchy of a GameObject or of a component's object. Public fields are
		/// copied, and references into the cloned hierarchy are pointed at the clone's own objects.
		/// </summary>
		internal static T Clone<T>(T original, Action<Transform> place) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyObjects(source, map);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map.ToList())
			{
				if (!(pair.Key is Component from) || pair.Key is Transform) continue;
				// Only public instance fields are copied; Unity's Instantiate also copies private
				// fields marked SerializeField.
				foreach (FieldInfo f in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				{
					f.SetValue(pair.Value, Remap(f.GetValue(from), map));
				}
			}
			if (place != null) place(copy.transform);
			AwakeHierarchy(copy);
			return original is GameObject ? (T)(Object)copy : (T)map[original];
		}

		static GameObject CopyObjects(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.SetActiveQuiet(source.activeSelf);
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			copy.transform.rotation = source.transform.rotation;
			((RectTransform)copy.transform).sizeDelta = ((RectTransform)source.transform).sizeDelta;
			foreach (Component c in source.components.Skip(1))
			{
				Component n = (Component)Activator.CreateInstance(c.GetType());
				n.gameObject = copy;
				copy.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in source.transform.children)
			{
				CopyObjects(child.gameObject, map).transform.SetParent(copy.transform, false);
			}
			return copy;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o && map.TryGetValue(o, out Object mapped)) return mapped;
			if (value is UnityEvent e) return e.Copy();
			if (value is Array a)
			{
				Array copy = (Array)a.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}
	}

	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float timeScale = 1f;
		public static float time { get; private set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }

		internal static void Advance(float step)
		{
			frameCount++;
			deltaTime = step * timeScale;
			time += deltaTime;
			timeSinceLevelLoad += deltaTime;
			realtimeSinceStartup += step;
		}

		internal static void Reset()
		{
			deltaTime = time = timeSinceLevelLoad = realtimeSinceStartup = 0;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	public enum KeyCode { None, Escape }

	/// <summary>
	/// Keys and axes come from the host: a pressed key is down for the next frame only.
	/// </summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

		public static float GetAxis(string axisName)
		{
			return axes.TryGetValue(axisName, out float value) ? value : 0f;
		}

		public static void PressKey(KeyCode key) { pending.Add(key); }
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		internal static void BeginFrame()
		{
			down.UnionWith(pending);
			pending.Clear();
		}

		internal static void EndFrame() { down.Clear(); }

		internal static void Reset()
		{
			pending.Clear();
			down.Clear();
			axes.Clear();
		}
	}
}
