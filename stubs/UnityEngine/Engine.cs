// A plain stand-in for the Unity engine, written from what the game's scripts call: not Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// What Unity's scene loading and player loop do, for the start and the tests.
	/// </summary>
	public static class Engine
	{
		internal static List<(MonoBehaviour owner, IEnumerator routine)> routines = new List<(MonoBehaviour, IEnumerator)>();
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		/// <summary>
		/// Begins an empty scene at time 0 with no key held, as loading a scene does.
		/// </summary>
		public static void NewScene()
		{
			GameObject.all.Clear();
			routines.Clear();
			touching.Clear();
			Time.time = 0;
			Input.Hold();
		}

		/// <summary>
		/// Runs one frame: Start, FixedUpdate, trigger messages, Update, coroutines; then time advances.
		/// </summary>
		public static void Frame()
		{
			var behaviours = Running<MonoBehaviour>();
			foreach (var behaviour in behaviours.Where(b => !b.started))
			{
				behaviour.started = true;
				Send(behaviour, "Start");
			}
			// Here FixedUpdate runs exactly once a frame; Unity runs it zero or more times, on its
			// own fixed step.
			foreach (var behaviour in behaviours)
				Send(behaviour, "FixedUpdate");

			var colliders = Running<Collider2D>().Where(c => c.enabled).ToList();
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (var i = 0; i < colliders.Count; i++)
			{
				for (var j = i + 1; j < colliders.Count; j++)
				{
					if (Overlap(colliders[i], colliders[j]))
						now.Add((colliders[i], colliders[j]));
				}
			}
			foreach (var (a, b) in now.Except(touching))
				SendBoth(a, b, "OnTriggerEnter2D");
			foreach (var (a, b) in touching.Except(now))
				SendBoth(a, b, "OnTriggerExit2D");
			touching = now;

			foreach (var behaviour in behaviours)
				Send(behaviour, "Update");
			foreach (var (owner, routine) in routines.ToList())
			{
				if (!owner || owner.gameObject.activeInHierarchy && !routine.MoveNext())
					routines.Remove((owner, routine));
			}
			Time.time += Time.deltaTime;
			Input.EndFrame();
		}

		static List<T> Running<T>() => GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();

		static bool Overlap(Collider2D a, Collider2D b)
		{
			var distance = a.transform.position - b.transform.position;
			return Math.Abs(distance.x) < (a.size.x + b.size.x) / 2 && Math.Abs(distance.y) < (a.size.y + b.size.y) / 2;
		}

		static void SendBoth(Collider2D a, Collider2D b, string message)
		{
			foreach (var behaviour in a.gameObject.components.OfType<MonoBehaviour>().ToList())
				Send(behaviour, message, b);
			foreach (var behaviour in b.gameObject.components.OfType<MonoBehaviour>().ToList())
				Send(behaviour, message, a);
		}

		/// <summary>
		/// Calls a message method by name, as Unity does, on a behaviour that still runs.
		/// </summary>
		static void Send(MonoBehaviour behaviour, string message, params object[] args)
		{
			if (behaviour.gameObject.activeInHierarchy)
				behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, args);
		}
	}

	public enum KeyCode { A, D, E, Q, Escape }

	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>();
		static HashSet<KeyCode> down = new HashSet<KeyCode>();

		/// <summary>
		/// Holds these keys from the next frame on, and no others; a key not held before is down for that frame.
		/// </summary>
		public static void Hold(params KeyCode[] keys)
		{
			down = new HashSet<KeyCode>(keys.Except(held));
			held = new HashSet<KeyCode>(keys);
		}

		internal static void EndFrame() => down.Clear();

		public static bool GetKey(KeyCode key) => held.Contains(key);

		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
	}

	public static class Time
	{
		public static float time { get; internal set; }

		/// <summary>
		/// Fixed at 0.02 s here; in Unity deltaTime is the measured length of the last frame.
		/// </summary>
		public static float deltaTime => 0.02f;
	}

	public static class Application
	{
		public static event Action quitting;

		public static void Quit() => quitting?.Invoke();
	}
}
