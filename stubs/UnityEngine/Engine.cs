// The engine stand-in's frame loop (plays Unity's player loop; used only by the start and the tests):
// lifecycle messages by reflection, coroutines, the native plugins' calls (in the next frame), destruction at the
// end of the frame, level loads, time and input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float frameTime = 1f / 60f;
		public static readonly List<string> Logs = new List<string> ();
		public static readonly List<string> LoadedLevels = new List<string> ();

		internal static readonly List<GameObject> objects = new List<GameObject> ();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour> ();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine> ();
		static readonly List<Object> destroyQueue = new List<Object> ();
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode> ();
		static readonly HashSet<KeyCode> keysNext = new HashSet<KeyCode> ();
		internal static string pendingLevel;
		static float fixedAccumulator;
		internal static bool inEndOfFrame;
		static readonly List<Action> pluginCalls = new List<Action> ();

		/// Destroys every object (those kept on load too) and resets time, levels, input, log and the engine's state.
		public static void Reset ()
		{
			foreach (GameObject go in objects.ToArray ())
				if (!go.destroyed && go.transform.parent == null) DestroyNow (go);
			objects.Clear ();
			behaviours.Clear ();
			coroutines.Clear ();
			destroyQueue.Clear ();
			pluginCalls.Clear ();
			keysDown.Clear ();
			keysNext.Clear ();
			pendingLevel = null;
			fixedAccumulator = 0f;
			Time.Reset ();
			Random.Reset ();
			Application.Reset ();
			Screen.Reset ();
			Logs.Clear ();
			LoadedLevels.Clear ();
		}

		/// Presses a key for the next frame (Input.GetKeyDown answers true during it).
		public static void PressKey (KeyCode key) { keysNext.Add (key); }

		public static void Step (int frames)
		{
			for (int i = 0; i < frames; i++) Step ();
		}

		/// Runs one frame: FixedUpdate, Start, the native plugins' calls, Update, coroutines, LateUpdate, end of frame, destruction, level load.
		public static void Step ()
		{
			keysDown.Clear ();
			keysDown.UnionWith (keysNext);
			keysNext.Clear ();
			Time.Advance (frameTime);

			fixedAccumulator += Time.deltaTime;
			while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f) {
				fixedAccumulator -= Time.fixedDeltaTime;
				CallAll ("FixedUpdate");
				RunCoroutines (2);
			}
			StartPending ();
			RunPluginCalls ();
			CallAll ("Update");
			RunCoroutines (0);
			CallAll ("LateUpdate");
			inEndOfFrame = true;
			RunCoroutines (1);
			inEndOfFrame = false;
			ProcessDestroyQueue ();
			if (pendingLevel != null) {
				string level = pendingLevel;
				pendingLevel = null;
				Application.DoLoadLevel (level);
			}
			keysDown.Clear ();
		}

		/// Steps frames (sleeping ~1 ms each so that background HTTP threads progress) until done() or the wall-clock limit.
		public static bool RunUntil (Func<bool> done, float maxSeconds = 20f)
		{
			System.Diagnostics.Stopwatch sw = System.Diagnostics.Stopwatch.StartNew ();
			while (!done ()) {
				if (sw.Elapsed.TotalSeconds > maxSeconds) return done ();
				Step ();
				System.Threading.Thread.Sleep (1);
			}
			return true;
		}

		// ---- lifecycle ----

		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo> ();

		/// Finds an instance method by name as Unity does: public or private, declared on the type or a base class.
		internal static MethodInfo FindMethod (Type type, string name, int argCount)
		{
			string key = type.AssemblyQualifiedName + ":" + name + ":" + argCount;
			MethodInfo m;
			if (methodCache.TryGetValue (key, out m)) return m;
			for (Type t = type; m == null && t != null && t != typeof (MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters ().Length == argCount && !mi.ContainsGenericParameters) { m = mi; break; }
			methodCache [key] = m;
			return m;
		}

		internal static object Invoke (MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try {
				return m.Invoke (mb, args);
			} catch (TargetInvocationException e) {
				Debug.LogException (e.InnerException ?? e);
			} catch (Exception e) {
				Debug.LogException (e);
			}
			return null;
		}

		/// Calls a message by name on a behaviour if it has one (Start may be a coroutine).
		internal static void Call (MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod (mb.GetType (), name, 0);
			if (m == null) return;
			object r = Invoke (mb, m, null);
			IEnumerator routine = r as IEnumerator;
			if (routine != null && !mb.destroyed && mb.gameObject.activeInHierarchy) mb.StartCoroutine (routine);
		}

		internal static void Awaken (MonoBehaviour mb)
		{
			if (!mb.awoken) {
				mb.awoken = true;
				Call (mb, "Awake");
			}
			if (!mb.destroyed && mb.enabledValue && mb.gameObject.activeInHierarchy) Call (mb, "OnEnable");
		}

		/// Awake/OnEnable for every behaviour of an object tree that has just become active.
		internal static void ActivateTree (GameObject go)
		{
			if (!go.activeSelfValue || go.destroyed) return;
			foreach (Component c in go.components.ToArray ()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.destroyed && go.activeInHierarchy) Awaken (mb);
			}
			foreach (Transform child in go.transform.children.ToArray ())
				ActivateTree (child.gameObject);
		}

		/// OnDisable for every behaviour of an object tree about to become inactive; its coroutines stop.
		internal static void DeactivateTree (GameObject go)
		{
			if (!go.activeSelfValue) return;
			foreach (Component c in go.components.ToArray ()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				mb.StopAllCoroutines ();
				if (mb.awoken && mb.enabledValue) Call (mb, "OnDisable");
			}
			foreach (Transform child in go.transform.children.ToArray ())
				DeactivateTree (child.gameObject);
		}

		static bool Runs (MonoBehaviour mb)
		{
			return !mb.destroyed && mb.enabledValue && mb.awoken && mb.gameObject.activeInHierarchy;
		}

		static void StartPending ()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray ())
				if (!mb.started && Runs (mb)) {
					mb.started = true;
					Call (mb, "Start");
				}
		}

		static void CallAll (string name)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray ())
				if (mb.started && Runs (mb)) Call (mb, name);
		}

		// ---- native plugins ----

		/// A native plugin's call into the game (UnitySendMessage on a device): it runs on the main thread in
		/// the next frame, before Update.
		internal static void Later (Action call)
		{
			pluginCalls.Add (call);
		}

		static void RunPluginCalls ()
		{
			Action[] calls = pluginCalls.ToArray ();
			pluginCalls.Clear ();
			foreach (Action call in calls) {
				try {
					call ();
				} catch (Exception e) {
					Debug.LogException (e);
				}
			}
		}

		/// Unity's SendMessage to the active object of that name: the method of each of its behaviours that has one.
		internal static void SendMessage (string objectName, string methodName, object value)
		{
			GameObject go = GameObject.Find (objectName);
			if (go == null) return;
			foreach (Component c in go.components.ToArray ()) {
				MonoBehaviour mb = c as MonoBehaviour;
				MethodInfo m = mb == null ? null : FindMethod (mb.GetType (), methodName, 1);
				if (m != null) Invoke (mb, m, new[] { value });
			}
		}

		// ---- coroutines ----

		/// kind 0: after Update (null, WaitForSeconds, WWW, AsyncOperation, Coroutine); 1: end of frame; 2: after FixedUpdate.
		static void RunCoroutines (int kind)
		{
			foreach (Coroutine co in coroutines.ToArray ()) {
				if (co.done || co.owner.destroyed) { co.done = true; continue; }
				object w = co.waitingFor;
				bool ready;
				if (w is Coroutine) ready = ((Coroutine)w).done;
				else if (w is WaitForEndOfFrame) ready = kind == 1 && co.waitFrame <= Time.frameCount;
				else if (w is WaitForFixedUpdate) ready = kind == 2;
				else if (kind != 0) ready = false;
				else if (w is WaitForSeconds) ready = Time.time >= co.resumeAt;
				else if (w is WWW) ready = ((WWW)w).isDone;
				else if (w is AsyncOperation) ready = ((AsyncOperation)w).isDone;
				else ready = co.waitFrame < Time.frameCount;
				if (ready) Advance (co);
			}
			coroutines.RemoveAll (c => c.done);
		}

		/// Runs a coroutine until its next yield and records what it waits for.
		internal static void Advance (Coroutine co)
		{
			while (!co.done) {
				if (co.owner.destroyed) { co.Stop (); return; }
				IEnumerator top = co.stack.Peek ();
				bool moved;
				try {
					moved = top.MoveNext ();
				} catch (Exception e) {
					Debug.LogException (e);
					co.Stop ();
					return;
				}
				if (!moved) {
					co.stack.Pop ();
					if (co.stack.Count == 0) {
						co.Stop ();
						// A coroutine waiting on this one goes on at once.
						foreach (Coroutine parent in coroutines.ToArray ())
							if (!parent.done && parent.waitingFor == co) Advance (parent);
						return;
					}
					continue;
				}
				object cur = top.Current;
				if (cur is IEnumerator) {
					co.stack.Push ((IEnumerator)cur);
					continue;
				}
				co.waitingFor = cur;
				co.waitFrame = Time.frameCount;
				if (cur is WaitForEndOfFrame && inEndOfFrame) co.waitFrame = Time.frameCount + 1;
				if (cur is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)cur).seconds;
				return;
			}
		}

		// ---- destruction ----

		internal static void QueueDestroy (Object obj)
		{
			if (!destroyQueue.Contains (obj)) destroyQueue.Add (obj);
		}

		static void ProcessDestroyQueue ()
		{
			while (destroyQueue.Count > 0) {
				Object[] batch = destroyQueue.ToArray ();
				destroyQueue.Clear ();
				foreach (Object o in batch) DestroyNow (o);
			}
		}

		internal static void DestroyNow (Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null) {
				if (go.activeInHierarchy) DeactivateTree (go);
				DestroyTree (go);
				go.transform.Detach ();
				return;
			}
			Component c = obj as Component;
			if (c is Transform) {
				Debug.LogError ("Can't destroy Transform component of '" + c.name + "'.");
				return;
			}
			if (c != null) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null) {
					mb.StopAllCoroutines ();
					if (mb.awoken && mb.enabledValue && c.gameObject.activeInHierarchy) Call (mb, "OnDisable");
					if (mb.awoken) Call (mb, "OnDestroy");
					behaviours.Remove (mb);
				}
				c.destroyed = true;
				c.gameObject.components.Remove (c);
				return;
			}
			obj.destroyed = true;
		}

		static void DestroyTree (GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray ())
				DestroyTree (child.gameObject);
			foreach (Component c in go.components.ToArray ()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null) {
					if (mb.awoken && !mb.destroyed) Call (mb, "OnDestroy");
					behaviours.Remove (mb);
				}
				c.destroyed = true;
			}
			go.destroyed = true;
			objects.Remove (go);
		}

		/// Destroys the scene's root objects except those kept by DontDestroyOnLoad.
		internal static void UnloadScene ()
		{
			foreach (GameObject go in objects.ToArray ())
				if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow (go);
		}
	}
}
