// A plain stand-in for the Unity engine, written from what the game's scripts call: not Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class SpriteRenderer : Component
	{
		public bool enabled = true;
		public bool flipX;
	}

	public class Collider2D : Component
	{
		public bool enabled = true;
		public Vector2 size = new Vector2(1, 1);
	}

	public class Rigidbody2D : Component
	{
		public bool simulated = true;
	}

	public class Animator : Component
	{
		Dictionary<string, bool> bools;

		public void SetBool(string name, bool value) => (bools ??= new Dictionary<string, bool>())[name] = value;

		public bool GetBool(string name) => bools != null && bools.GetValueOrDefault(name);
	}

	public class AudioSource : Component
	{
		public float volume = 1;
		public bool loop;
		public bool isPlaying { get; private set; }

		/// <summary>
		/// Play only sets the flag here, with no clip needed and nothing heard; in Unity, isPlaying
		/// stays false when no clip is assigned.
		/// </summary>
		public void Play() => isPlaying = true;

		public void Stop() => isPlaying = false;
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
	}

	public struct Quaternion
	{
		public static readonly Quaternion identity;
	}

	public static class Mathf
	{
		public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
	}
}
