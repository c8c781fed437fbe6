// Stand-in for the Unity player loop: lifecycle messages, coroutines, scenes and destruction, run frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
	internal class SceneData
	{
		static int handles;
		public readonly int handle = ++handles;
		public string name;
		public bool loaded = true;
		public readonly List<GameObject> roots = new List<GameObject>();
	}

	/// <summary>The engine's state and frame loop. The host sets the paths and SceneBuilder, then calls Step.</summary>
	public static class Engine
	{
		public static string DataPath = Path.Combine(AppContext.BaseDirectory, "Assets");
		public static string PersistentDataPath = Environment.GetEnvironmentVariable("ELEVENZ_PERSISTENT_DATA")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Elevenz");

		/// <summary>Application.version, as the player settings give it.</summary>
		public static string Version = "1.0";

		/// <summary>Builds the objects of the scene being loaded; objects it creates join that scene.</summary>
		public static Action<string> SceneBuilder;

		public static bool QuitRequested { get; internal set; }

		/// <summary>Raised by Reset, for stand-ins whose static state a restart of the game loses.</summary>
		public static event Action Resetting;

		internal static readonly List<SceneData> scenes = new List<SceneData>();
		internal static SceneData activeScene, loadingScene, dontDestroy;
		internal static readonly List<ScriptableObject> LiveScriptableObjects = new List<ScriptableObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Func<bool>> frameSteps = new List<Func<bool>>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<Action> sceneOps = new List<Action>();
		static readonly List<GameObject> deferred = new List<GameObject>();
		static int deferDepth;
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		static Engine() { Clear(); }

		/// <summary>Ends the running game as quitting would, and starts an empty one.</summary>
		public static void Reset()
		{
			// Only OnDisable and OnDestroy reach the behaviours of these roots. Unity, on
			// quitting, also sends OnApplicationQuit to every behaviour first.
			foreach (var root in scenes.Append(dontDestroy).SelectMany(s => s.roots).ToList())
				DestroyNow(root);
			Clear();
			RestoreStatics();
			if (Resetting != null) Resetting();
		}

		static List<(FieldInfo field, object value)> statics;

		/// <summary>A restart is a new process: the game's static fields go back to the values they started with.</summary>
		static void RestoreStatics()
		{
			if (statics == null) {
				var types = AppDomain.CurrentDomain.GetAssemblies()
					.Where(a => a != typeof(Engine).Assembly && a.GetTypes().Any(t => typeof(Object).IsAssignableFrom(t)))
					.SelectMany(a => a.GetTypes()).Where(t => !t.IsGenericTypeDefinition).ToList();
				types.AddRange(types.Select(t => t.BaseType).Where(b => b != null && b.IsConstructedGenericType && b.Assembly != typeof(Engine).Assembly).ToList());
				statics = types.Distinct().SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					.Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToList();
			}
			foreach (var (field, value) in statics) field.SetValue(null, value);
		}

		static void Clear()
		{
			scenes.Clear();
			dontDestroy = new SceneData { name = "DontDestroyOnLoad" };
			activeScene = new SceneData { name = "Untitled" };
			scenes.Add(activeScene);
			loadingScene = null;
			foreach (var list in new IList[] { LiveScriptableObjects, coroutines, frameSteps, destroyQueue, sceneOps, deferred })
				list.Clear();
			deferDepth = 0;
			SceneManager.ClearEvents();
			Time.Clear();
			Input.Clear();
			QuitRequested = false;
		}

		/// <summary>Runs one frame of deltaTime seconds; inputEvents run after Start and before Update.</summary>
		public static void Step(float deltaTime, Action inputEvents = null)
		{
			Time.Advance(deltaTime);
			foreach (var step in frameSteps.ToList())
				if (Call(step)) frameSteps.Remove(step);
			foreach (var op in sceneOps.ToList()) {
				sceneOps.Remove(op);
				op();
			}
			foreach (var b in Behaviours().Where(b => !b.started)) {
				if (!b.isActiveAndEnabled || b.started) continue;
				b.started = true;
				if (Send(b, "Start") is IEnumerator routine) StartCoroutine(b, routine);
			}
			if (inputEvents != null) inputEvents();
			// Only Update is sent each frame. Unity also sends FixedUpdate and LateUpdate, which
			// no behaviour receives from this loop.
			foreach (var b in Behaviours())
				if (b.started && b.isActiveAndEnabled) Send(b, "Update");
			foreach (var c in coroutines.ToList()) {
				if (c.finished || !c.owner || !c.owner.gameObject.activeInHierarchy) coroutines.Remove(c);
				else if (Ready(c)) Advance(c);
			}
			while (destroyQueue.Count > 0) {
				var o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				if (o) DestroyNow(o);
			}
			Input.Clear();
		}

		/// <summary>Runs step at the start of every frame until it returns true.</summary>
		public static void EachFrame(Func<bool> step) { frameSteps.Add(step); }

		static bool Call(Func<bool> step)
		{
			try { return step(); }
			catch (Exception e) { Debug.LogError(e.ToString()); return true; }
		}

		internal static IEnumerable<GameObject> AllSceneObjects()
		{
			return scenes.Append(dontDestroy).SelectMany(s => s.roots.ToArray()).SelectMany(r => r.Descendants());
		}

		static List<MonoBehaviour> Behaviours()
		{
			return AllSceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.Components.OfType<MonoBehaviour>()).ToList();
		}

		/// <summary>Calls a Unity message (private ones too) if the object's class declares it.</summary>
		internal static object Send(Object target, string message)
		{
			var type = target.GetType();
			if (!messages.TryGetValue((type, message), out var method)) {
				for (var t = type; method == null && !Serialization.IsEngineBase(t); t = t.BaseType)
					method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
						null, Type.EmptyTypes, null);
				messages[(type, message)] = method;
			}
			if (method == null) return null;
			try { return method.Invoke(target, null); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException.ToString()); }
			return null;
		}

		// ---- objects and their lifecycle

		internal static void AddRoot(GameObject go, SceneData scene = null)
		{
			if (go.isAsset) return;
			go.sceneData = scene ?? loadingScene ?? activeScene;
			go.sceneData.roots.Add(go);
		}

		internal static void RemoveRoot(GameObject go)
		{
			if (go.sceneData != null) go.sceneData.roots.Remove(go);
			go.sceneData = null;
		}

		internal static void BeginDefer() { deferDepth++; }

		internal static void EndDefer()
		{
			if (--deferDepth > 0) return;
			var list = deferred.ToList();
			deferred.Clear();
			foreach (var go in list)
				if (go && go.activeInHierarchy) Activate(go);
		}

		/// <summary>Awake and OnEnable for the behaviours of an object that became active, and those below it.</summary>
		internal static void Activate(GameObject root)
		{
			if (deferDepth > 0) {
				deferred.Add(root);
				return;
			}
			foreach (var go in root.Descendants(false).ToList())
				foreach (var b in go.Components.OfType<MonoBehaviour>().ToList()) {
					if (!b.awoken && go.activeInHierarchy) {
						b.awoken = true;
						Send(b, "Awake");
					}
					if (b.enabled && !b.onEnabled && !b.destroyed && go.activeInHierarchy) {
						b.onEnabled = true;
						Send(b, "OnEnable");
					}
				}
		}

		static void Deactivate(GameObject root)
		{
			foreach (var go in root.Descendants().ToList())
				foreach (var b in go.Components.OfType<MonoBehaviour>().Where(b => b.onEnabled).ToList()) {
					b.onEnabled = false;
					Send(b, "OnDisable");
				}
		}

		internal static void ActivityChanged(GameObject go, bool wasActive)
		{
			bool now = go.activeInHierarchy;
			if (now && !wasActive) Activate(go);
			else if (!now && wasActive) Deactivate(go);
		}

		internal static void Added(Component c)
		{
			if (c is MonoBehaviour && c.go.activeInHierarchy) Activate(c.go);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || !mb.awoken || !b.go.activeInHierarchy) return;
			if (b.enabled && !mb.onEnabled) {
				mb.onEnabled = true;
				Send(mb, "OnEnable");
			} else if (!b.enabled && mb.onEnabled) {
				mb.onEnabled = false;
				Send(mb, "OnDisable");
			}
		}

		/// <summary>Unity calls Awake and OnEnable of a ScriptableObject when it is created or loaded.</summary>
		internal static void Loaded(ScriptableObject so)
		{
			LiveScriptableObjects.Add(so);
			Send(so, "Awake");
			Send(so, "OnEnable");
		}

		internal static void Destroy(Object obj, bool immediate)
		{
			if (!obj) return;
			if (obj.isAsset) {
				Debug.LogError("Destroying assets is not permitted to avoid data loss: " + obj.name);
				return;
			}
			if (immediate) DestroyNow(obj);
			else if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
		}

		static void DestroyNow(Object obj)
		{
			if (obj is GameObject go) {
				if (go.activeInHierarchy) Deactivate(go);
				var all = go.Descendants().ToList();
				foreach (var b in all.SelectMany(g => g.Components).OfType<MonoBehaviour>().Where(b => b.awoken).ToList())
					Send(b, "OnDestroy");
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				else RemoveRoot(go);
				foreach (var g in all) {
					g.destroyed = true;
					g.Components.ForEach(c => c.destroyed = true);
				}
			} else if (obj is Transform) {
				Debug.LogError("Destroying the transform component is not permitted.");
			} else if (obj is Component c) {
				if (c is MonoBehaviour b) {
					if (b.onEnabled) Send(b, "OnDisable");
					if (b.awoken) Send(b, "OnDestroy");
				}
				c.go.Components.Remove(c);
				c.destroyed = true;
			} else {
				// Only OnDestroy is sent here. Unity sends OnDisable before OnDestroy when a
				// ScriptableObject is destroyed.
				if (obj is ScriptableObject so && LiveScriptableObjects.Remove(so)) Send(so, "OnDestroy");
				obj.destroyed = true;
			}
		}

		internal static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null) return;
			if (go.transform.parent != null) {
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			RemoveRoot(go);
			AddRoot(go, dontDestroy);
		}

		// ---- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(owner, routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static bool Ready(Coroutine c)
		{
			if (Time.frameCount <= c.yieldFrame) return false;
			switch (c.waitFor) {
				case WaitForSeconds w: return Time.time - c.yieldTime >= w.seconds;
				case Coroutine other: return other.finished;
				case AsyncOperation op: return op.isDone;
				// Any other yielded value resumes the coroutine on the next frame after Update.
				// Unity would resume a WaitForEndOfFrame at the end of the current frame instead.
				default: return true;
			}
		}

		static void Advance(Coroutine c)
		{
			while (!c.finished) {
				var top = c.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) {
					Debug.LogError(e.ToString());
					c.finished = true;
					return;
				}
				if (!moved) {
					c.stack.Pop();
					c.finished = c.stack.Count == 0;
					continue;
				}
				if (top.Current is IEnumerator nested) {
					c.stack.Push(nested);
					continue;
				}
				c.waitFor = top.Current;
				c.yieldFrame = Time.frameCount;
				c.yieldTime = Time.time;
				return;
			}
		}

		// ---- scenes

		internal static AsyncOperation QueueLoad(string name, LoadSceneMode mode)
		{
			var op = new AsyncOperation();
			sceneOps.Add(() => Load(name, mode, op));
			return op;
		}

		internal static AsyncOperation QueueUnload(SceneData scene)
		{
			var op = new AsyncOperation();
			sceneOps.Add(() => {
				Unload(scene);
				op.done = true;
			});
			return op;
		}

		static void Load(string name, LoadSceneMode mode, AsyncOperation op)
		{
			if (mode == LoadSceneMode.Single)
				foreach (var s in scenes.ToList()) Unload(s);
			var scene = new SceneData { name = name };
			scenes.Add(scene);
			if (activeScene == null) SceneManager.SetActiveScene(new Scene(scene));
			var outer = loadingScene;
			loadingScene = scene;
			BeginDefer();
			try {
				if (SceneBuilder != null) SceneBuilder(name);
			} catch (Exception e) {
				Debug.LogError(e.ToString());
			}
			EndDefer();
			loadingScene = outer;
			op.done = true;
			SceneManager.RaiseLoaded(scene, mode);
		}

		static void Unload(SceneData scene)
		{
			if (!scenes.Remove(scene)) return;
			scene.loaded = false;
			foreach (var root in scene.roots.ToList()) DestroyNow(root);
			if (activeScene == scene) activeScene = scenes.FirstOrDefault();
			SceneManager.RaiseUnloaded(scene);
		}
	}
}
