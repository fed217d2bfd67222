// Stand-in for Unity's player loop: Awake/OnEnable on activation, Start, Update, coroutines,
// LateUpdate and trigger overlaps each frame, and Time. Engine.Step, Run, Broadcast, Reset and errors
// are the host's entries; Unity itself has none of them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		internal static double now;

		/// <summary>
		/// Fixed at 1/60 in this stub even when timeScale changes, unlike Unity, where deltaTime is
		/// the scaled time of the last frame.
		/// </summary>
		public static float deltaTime { get { return 1f / 60f; } }
		public static float time { get { return (float)now; } }
		public static float timeScale = 1f;
		public static int frameCount { get; internal set; }
	}

	public class YieldInstruction { }

	public class WaitForFixedUpdate : YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal IEnumerator routine;
		internal object waitingOn;
		internal double resumeAt;
		internal int yieldedFrame;
		internal bool done;
	}

	public static class Engine
	{
		static readonly List<Component> components = new List<Component>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Exceptions thrown by the game's scripts: logged and kept, as Unity's console does.</summary>
		public static readonly List<Exception> errors = new List<Exception>();

		/// <summary>Clears every piece of engine and stand-in state, for a new scene.</summary>
		public static event Action OnReset;

		public static void Reset()
		{
			components.Clear();
			coroutines.Clear();
			touching.Clear();
			errors.Clear();
			Time.now = 0;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			Input.Clear();
			Screen.width = 1080;
			Screen.height = 1920;
			AudioListener.pause = false;
			AudioListener.volume = 1f;
			Application.targetFrameRate = -1;
			PlayerPrefs.Unload();
			Shader.globals.Clear();
			Gizmos.drawn.Clear();
			Debug.lines.Clear();
			OnReset?.Invoke();
		}

		/// <summary>Runs one frame of 1/60 s.</summary>
		public static void Step()
		{
			Time.frameCount++;
			Time.now += Time.deltaTime * Time.timeScale;
			List<MonoBehaviour> behaviours = components.OfType<MonoBehaviour>().ToList();
			foreach (MonoBehaviour b in behaviours) {
				if (b.isActiveAndEnabled && !b.started) {
					b.started = true;
					object r = Invoke(b, "Start", null, false);
					if (r is IEnumerator routine) {
						StartCoroutine(b, routine, null);
					}
				}
			}
			foreach (MonoBehaviour b in behaviours) {
				if (b.isActiveAndEnabled && b.started) {
					Invoke(b, "Update", null, false);
				}
			}
			RunCoroutines();
			foreach (MonoBehaviour b in behaviours) {
				if (b.isActiveAndEnabled && b.started) {
					Invoke(b, "LateUpdate", null, false);
				}
			}
			// Triggers run after LateUpdate in this stub, unlike Unity, where physics and its
			// trigger messages come before Update.
			CheckTriggers();
			Input.EndFrame();
		}

		/// <summary>Runs frames for the given seconds of game time.</summary>
		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds * 60f);
			for (int i = 0; i < frames; i++) {
				Step();
			}
		}

		/// <summary>Sends a message to every script of an active object, as Unity sends app events.</summary>
		public static void Broadcast(string methodName, object value)
		{
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().Where(b => b.gameObject.activeInHierarchy).ToList()) {
				Invoke(b, methodName, value, false);
			}
		}

		internal static void Register(Component c) { components.Add(c); }

		// Awake the first time the component's object is active, then OnEnable.
		internal static void Activate(Component c)
		{
			if (c is MonoBehaviour b) {
				if (!b.awoken) {
					b.awoken = true;
					Invoke(b, "Awake", null, false);
				}
				if (b.enabled && b.gameObject.activeInHierarchy) {
					Invoke(b, "OnEnable", null, false);
				}
			}
		}

		internal static void HierarchyChanged(GameObject go, bool wasActive)
		{
			bool now = go.activeInHierarchy;
			if (!wasActive && now) {
				Walk(go, Activate);
			} else if (wasActive && !now) {
				Walk(go, c => {
					if (c is MonoBehaviour b) {
						StopCoroutines(b, null);
					}
				});
			}
		}

		// Visits the components of the object and of its children that share its active state.
		static void Walk(GameObject go, Action<Component> action)
		{
			foreach (Component c in go.GetComponents()) {
				action(c);
			}
			foreach (Transform child in go.transform) {
				if (child.gameObject.activeSelf) {
					Walk(child.gameObject, action);
				}
			}
		}

		internal static void EnabledChanged(Behaviour behaviour)
		{
			if (behaviour is MonoBehaviour b && b.enabled && b.awoken && b.gameObject.activeInHierarchy) {
				Invoke(b, "OnEnable", null, false);
			}
		}

		static MethodInfo Find(Type type, string name)
		{
			if (!methods.TryGetValue((type, name), out MethodInfo found)) {
				for (Type t = type; t != null && found == null; t = t.BaseType) {
					found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
				}
				methods[(type, name)] = found;
			}
			return found;
		}

		// Calls a script's method by name. An exception is logged and kept, and the frame goes on.
		internal static object Invoke(MonoBehaviour b, string name, object arg, bool required)
		{
			MethodInfo m = Find(b.GetType(), name);
			if (m == null) {
				if (required) {
					throw new MissingMethodException(b.GetType().Name, name);
				}
				return null;
			}
			try {
				return m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
			} catch (TargetInvocationException e) {
				Fail(e.InnerException);
				return null;
			}
		}

		static void Fail(Exception e)
		{
			errors.Add(e);
			Debug.LogException(e);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine co = new Coroutine { owner = owner, methodName = name };
			if (routine == null) {
				co.done = true;
				return co;
			}
			co.routine = routine;
			coroutines.Add(co);
			// Runs at once up to its first yield, as in Unity.
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine co in coroutines.Where(c => c.owner == owner && (name == null || c.methodName == name)).ToList()) {
				co.done = true;
				coroutines.Remove(co);
			}
		}

		static void Advance(Coroutine co)
		{
			bool more;
			try {
				more = co.routine.MoveNext();
			} catch (Exception e) {
				Fail(e);
				more = false;
			}
			if (!more) {
				co.done = true;
				coroutines.Remove(co);
				return;
			}
			co.waitingOn = co.routine.Current;
			co.yieldedFrame = Time.frameCount;
			if (co.waitingOn is WaitForSeconds w) {
				co.resumeAt = Time.now + w.seconds;
			}
		}

		static bool Ready(Coroutine co)
		{
			switch (co.waitingOn) {
				case WaitForSeconds _:
					return Time.now >= co.resumeAt - 1e-6;
				case WWW www:
					return www.isDone;
				default:
					// This also covers WaitForFixedUpdate, which resumes on the next frame here
					// rather than after Unity's next physics step.
					return co.yieldedFrame < Time.frameCount;
			}
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToList()) {
				if (!co.done && Ready(co)) {
					Advance(co);
				}
			}
		}

		static void SendTrigger(Collider to, Collider other)
		{
			foreach (MonoBehaviour b in to.gameObject.GetComponents().OfType<MonoBehaviour>()) {
				Invoke(b, "OnTriggerEnter", other, false);
			}
		}

		static void CheckTriggers()
		{
			List<Collider> live = components.OfType<Collider>().Where(c => c.enabled && c.gameObject.activeInHierarchy).ToList();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < live.Count; i++) {
				for (int j = i + 1; j < live.Count; j++) {
					Collider a = live[i], b = live[j];
					// No Rigidbody is needed here and only the axis-aligned bounds are tested,
					// unlike Unity, which needs a Rigidbody on one side and tests the real shapes.
					if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && a.bounds.Intersects(b.bounds)) {
						now.Add((a, b));
					}
				}
			}
			// Only OnTriggerEnter is sent in this stub; Unity also sends OnTriggerStay while they
			// touch and OnTriggerExit when they part.
			foreach ((Collider a, Collider b) in now) {
				if (!touching.Contains((a, b))) {
					SendTrigger(a, b);
					SendTrigger(b, a);
				}
			}
			touching.Clear();
			touching.UnionWith(now);
		}
	}
}
