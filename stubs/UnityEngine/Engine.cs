// Stand-in for Unity's player loop, input, time and physics: the host part gives the levels' builders and runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static List<GameObject> objects = new List<GameObject>();
		public static Action[] levels;
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static int pendingLevel = -1;
		static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
		static HashSet<Tuple<Collider, Collider>> contacts = new HashSet<Tuple<Collider, Collider>>();

		public static void Load(int level)
		{
			foreach (GameObject go in objects.Where(go => go.transform.parent == null).ToArray()) {
				Object.Destroy(go);
			}
			coroutines.Clear();
			contacts.Clear();
			started.Clear();
			Application.loadedLevel = level;
			levels[level]();
		}

		/// <summary>
		/// Awake and OnEnable are never sent; Unity sends them before Start.
		/// </summary>
		public static void Frame()
		{
			Input.NextFrame();
			foreach (MonoBehaviour behaviour in Behaviours()) {
				if (started.Add(behaviour)) {
					Send(behaviour, "Start");
				}
			}
			foreach (MonoBehaviour behaviour in Behaviours()) {
				Send(behaviour, "FixedUpdate");
			}
			Physics.Step();
			foreach (MonoBehaviour behaviour in Behaviours()) {
				Send(behaviour, "Update");
			}
			foreach (Coroutine coroutine in coroutines.ToArray()) {
				if (coroutine.frame < Time.frameCount && Time.time >= coroutine.resumeAt && coroutines.Contains(coroutine)) {
					Step(coroutine);
				}
			}
			if (pendingLevel >= 0) {
				int level = pendingLevel;
				pendingLevel = -1;
				Load(level);
			}
			Time.frameCount++;
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			return objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>()).Where(behaviour => behaviour.enabled).ToArray();
		}

		internal static void Step(Coroutine coroutine)
		{
			coroutine.frame = Time.frameCount;
			if (coroutine.owner.destroyed || !coroutine.routine.MoveNext()) {
				coroutines.Remove(coroutine);
			} else {
				WaitForSeconds wait = coroutine.routine.Current as WaitForSeconds;
				coroutine.resumeAt = wait == null ? 0 : Time.time + wait.seconds;
			}
		}

		internal static void Send(Component component, string message, params object[] args)
		{
			MethodInfo method = component.destroyed ? null : component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try {
				if (method != null) {
					method.Invoke(component, method.GetParameters().Length == 0 ? null : args);
				}
			} catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException);
			}
		}

		static void Contact(Collider a, Collider b, bool enter)
		{
			bool trigger = a.isTrigger || b.isTrigger;
			string message = (trigger ? "OnTrigger" : "OnCollision") + (enter ? "Enter" : "Exit");
			Message(a, b, trigger, message);
			Message(b, a, trigger, message);
		}

		static void Message(Collider self, Collider other, bool trigger, string message)
		{
			object arg = trigger ? (object)other : new Collision { gameObject = other.gameObject, collider = other };
			Rigidbody body = self.attachedRigidbody;
			foreach (GameObject go in body && body.gameObject != self.gameObject ? new[] { self.gameObject, body.gameObject } : new[] { self.gameObject }) {
				foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToArray()) {
					Send(behaviour, message, arg);
				}
			}
		}

		internal static void Collide(Collider[] colliders)
		{
			HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();
			for (int i = 0; i < colliders.Length; i++) {
				for (int j = i + 1; j < colliders.Length; j++) {
					Tuple<Collider, Collider> pair = Tuple.Create(colliders[i], colliders[j]);
					if (colliders[i] && colliders[j] && colliders[i].attachedRigidbody != colliders[j].attachedRigidbody && colliders[i].Overlaps(colliders[j].transform.position, colliders[j].extents)) {
						touching.Add(pair);
						if (contacts.Add(pair)) {
							Contact(pair.Item1, pair.Item2, true);
						}
					}
				}
			}
			foreach (Tuple<Collider, Collider> pair in contacts.ToArray()) {
				if (touching.Contains(pair)) {
					continue;
				}
				if (!pair.Item1 || !pair.Item2 || !pair.Item1.gameObject.activeInHierarchy || !pair.Item2.gameObject.activeInHierarchy) {
					contacts.Remove(pair);
				} else if (pair.Item1.attachedRigidbody != pair.Item2.attachedRigidbody) {
					contacts.Remove(pair);
					Contact(pair.Item1, pair.Item2, false);
				}
			}
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string invoke;
		internal int frame;
		internal float resumeAt;
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	/// <summary>
	/// Any yield other than WaitForSeconds sets resumeAt to 0, so this resumes on the next frame,
	/// while Unity resumes it at the end of the current frame.
	/// </summary>
	public class WaitForEndOfFrame
	{
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }

		public static void LoadLevel(int index)
		{
			Engine.pendingLevel = index;
		}
	}

	public static class Time
	{
		public static int frameCount { get; internal set; }

		public static float deltaTime
		{
			// Fixed at 0.02 s, while Unity measures each frame, so time is always frameCount times
			// 0.02.
			get { return 0.02f; }
		}

		public static float time
		{
			get { return frameCount * deltaTime; }
		}
	}

	public static class Input
	{
		public static Dictionary<string, float> axes = new Dictionary<string, float>();
		static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		static HashSet<KeyCode> down = new HashSet<KeyCode>();

		public static void Press(KeyCode key)
		{
			pressed.Add(key);
		}

		internal static void NextFrame()
		{
			down = pressed;
			pressed = new HashSet<KeyCode>();
		}

		public static float GetAxis(string axisName)
		{
			float value;
			return axes.TryGetValue(axisName, out value) ? value : 0;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return down.Contains(key);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}
	}

	public static class Physics
	{
		/// <summary>
		/// Bodies move only by velocity and drag: no gravity is applied, whereas a Unity Rigidbody
		/// falls under gravity by default, and angularVelocity is never applied.
		/// </summary>
		internal static void Step()
		{
			foreach (Rigidbody body in Engine.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<Rigidbody>()).ToArray()) {
				body.transform.position += body.velocity * Time.deltaTime;
				body.velocity *= Mathf.Max(0, 1 - body.drag * Time.deltaTime);
			}
			Engine.Collide(Colliders());
		}

		static Collider[] Colliders()
		{
			return Engine.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<Collider>()).ToArray();
		}

		/// <summary>
		/// direction, orientation and maxDistance are ignored; only colliders overlapping the box
		/// where it starts are hit, while Unity sweeps the box along the direction.
		/// </summary>
		public static RaycastHit[] BoxCastAll(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation, float maxDistance)
		{
			return Colliders().Where(collider => collider.Overlaps(center, halfExtents)).Select(collider => new RaycastHit { transform = collider.attachedRigidbody ? collider.attachedRigidbody.transform : collider.transform }).ToArray();
		}
	}

	public struct RaycastHit
	{
		public Transform transform;
	}

	public class Collision
	{
		public GameObject gameObject;
		public Collider collider;
	}
}
