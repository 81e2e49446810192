// Stand-in for the Unity engine: the player loop, which runs the scene one fixed step at a time, and
// the time, input, log and quit calls. Not the engine itself; PlayerLoop is the stand-in's own.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public enum KeyCode { Escape, F5 }

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) => PlayerLoop.keys.Contains(key);
	}

	public static class Application
	{
		// Left set by Quit for the host to read.
		public static bool quitCalled { get; internal set; }
		public static void Quit() => quitCalled = true;
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public static class PlayerLoop
	{
		public const float step = 0.02f;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly HashSet<Object> destroyed = new HashSet<Object>();
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static readonly List<(MonoBehaviour owner, IEnumerator routine, double until)> waiting = new List<(MonoBehaviour, IEnumerator, double)>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static double time;

		// Objects that are active, with their parents; an inactive root is a prefab.
		public static IEnumerable<GameObject> Active() => objects.Where(o => o.activeInHierarchy);
		internal static List<T> All<T>() => Active().SelectMany(o => o.components.OfType<T>()).ToList();

		// Counts for the next step.
		public static void Press(KeyCode key) => keys.Add(key);

		public static void Run(float seconds)
		{
			for (int i = 0; i < Math.Round(seconds / step); i++)
			{
				Step();
			}
		}

		public static void Step()
		{
			Time.deltaTime = step;
			foreach (MonoBehaviour behaviour in All<MonoBehaviour>().Where(b => !b.started))
			{
				behaviour.started = true;
				Send(behaviour, "Start");
			}
			All<MonoBehaviour>().Where(b => b.started).ToList().ForEach(b => Send(b, "FixedUpdate"));
			All<Rigidbody>().ForEach(body => body.transform.position += body.velocity * step);
			Touch();
			time += step;
			foreach (var wait in waiting.Where(w => w.until <= time).ToList())
			{
				waiting.Remove(wait);
				if (objects.Contains(wait.owner.gameObject))
				{
					Resume(wait.owner, wait.routine);
				}
			}
			All<MonoBehaviour>().Where(b => b.started).ToList().ForEach(b => Send(b, "Update"));
			keys.Clear();
			destroyed.OfType<GameObject>().ToList().ForEach(Remove);
			destroyed.Clear();
		}

		// Empties the scene and the loop's state.
		public static void Reset()
		{
			objects.Clear();
			destroyed.Clear();
			keys.Clear();
			waiting.Clear();
			touching.Clear();
			time = 0;
			Application.quitCalled = false;
		}

		// Runs the coroutine up to its next yield.
		internal static void Resume(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine.MoveNext())
			{
				waiting.Add((owner, routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
			}
		}

		// Messages are found by name, private ones too.
		static void Send(MonoBehaviour behaviour, string message, params object[] args)
		{
			behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, args);
		}

		static void SendAll(GameObject target, string message, object arg)
		{
			target.components.OfType<MonoBehaviour>().ToList().ForEach(b => Send(b, message, arg));
		}

		// Tells both objects when two colliders start to overlap: a trigger where either is one.
		static void Touch()
		{
			List<Collider> colliders = All<Collider>();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					if (Vector3.Distance(a.transform.position, b.transform.position) >= a.radius + b.radius || !now.Add((a, b)) || touching.Contains((a, b)))
					{
						continue;
					}
					bool trigger = a.isTrigger || b.isTrigger;
					SendAll(a.gameObject, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? (object)b : new Collision(b));
					SendAll(b.gameObject, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? (object)a : new Collision(a));
				}
			}
			touching = now;
		}

		static void Remove(GameObject gameObject)
		{
			objects.Remove(gameObject);
			gameObject.transform.children.ForEach(child => Remove(child.gameObject));
		}
	}
}
