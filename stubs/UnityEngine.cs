// Stand-in for the Unity engine: what the scripts call, nothing drawn; the host runs Engine.Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine {
	public class Object {
		bool destroyed;
		public string name;

		static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Dead(o);

		/// <summary>
		/// Destruction is immediate here: the object becomes null-equal and its OnDisable and
		/// OnDestroy run inside the call, whereas Unity delays destruction until after the current
		/// Update loop.
		/// </summary>
		public static void Destroy(Object o) {
			if (!o)
				return;
			o.destroyed = true;
			if (o is GameObject g) {
				GameObject.all.Remove(g);
				foreach (Component component in g.components.ToArray())
					Destroy(component);
			} else if (o is Component c) {
				c.gameObject.components.Remove(c);
				if (c is MonoBehaviour b && b.awoken) {
					if (c.gameObject.activeSelf)
						b.Send("OnDisable");
					b.Send("OnDestroy");
				}
			}
		}
	}

	public class GameObject : Object {
		internal static List<GameObject> all = new();
		internal List<Component> components = new();
		public Transform transform;
		public bool activeSelf { get; private set; } = true;
		public int layer;

		public GameObject(string name) {
			this.name = name;
			all.Add(this);
			transform = AddComponent<Transform>();
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = new T { gameObject = this, name = name };
			components.Add(c);
			if (activeSelf && c is MonoBehaviour b)
				b.Wake();
			return c;
		}

		public void SetActive(bool value) {
			if (activeSelf == value)
				return;
			activeSelf = value;
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray())
				if (value)
					b.Wake();
				else
					b.Send("OnDisable");
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public T GetComponent<T>() => gameObject.components.OfType<T>().FirstOrDefault();
	}

	public class MonoBehaviour : Component {
		internal bool awoken, started;

		internal void Wake() {
			if (!awoken) {
				awoken = true;
				Send("Awake");
			}
			Send("OnEnable");
		}

		internal void Send(string message) {
			GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
		}

		public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);
	}

	public class Transform : Component {
		/// <summary>
		/// Transforms have no parent here, so position and rotation double as local values; in
		/// Unity the local ones are relative to the parent.
		/// </summary>
		public Vector3 position, localScale = new Vector3(1, 1, 1);
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localEulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;
		public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position, Vector3.up);
	}

	public class Camera : Component { public float fieldOfView = 60; }
	public class Rigidbody : Component { public Vector3 velocity; }
	public class SphereCollider : Component { public float radius = 0.5f; }
	public class SerializeField : Attribute { }

	public record WaitForSeconds(float seconds);

	public struct RaycastHit {
		public Vector3 point, normal;
	}

	public record struct Vector2(float x, float y);

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
		public static implicit operator N.Vector3(Vector3 v) => new(v.x, v.y, v.z);
		public static implicit operator Vector3(N.Vector3 v) => new(v.X, v.Y, v.Z);
		public static readonly Vector3 zero = default, up = new(0, 1, 0), forward = new(0, 0, 1), right = new(1, 0, 0);
		public float magnitude => ((N.Vector3)this).Length();
		public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : zero;
		public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
		public static Vector3 operator *(Vector3 a, float f) => new(a.x * f, a.y * f, a.z * f);
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp(t, 0, 1);
		public static Vector3 MoveTowards(Vector3 from, Vector3 to, float maxDelta) => Distance(from, to) <= maxDelta ? to : from + (to - from).normalized * maxDelta;
		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	// Left-handed, y up, z forward; Euler in degrees, applied z, x, then y.
	public struct Quaternion {
		N.Quaternion q;
		Quaternion(N.Quaternion q) => this.q = q;
		public static Quaternion identity => new(N.Quaternion.Identity);

		public static Quaternion Euler(Vector3 e) {
			const float r = MathF.PI / 180;
			return new(N.Quaternion.CreateFromYawPitchRoll(e.y * r, e.x * r, e.z * r));
		}

		public static Quaternion LookRotation(Vector3 forward, Vector3 up) {
			N.Vector3 z = N.Vector3.Normalize(forward), x = N.Vector3.Normalize(N.Vector3.Cross(up, z)), y = N.Vector3.Cross(z, x);
			return new(N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(x.X, x.Y, x.Z, 0, y.X, y.Y, y.Z, 0, z.X, z.Y, z.Z, 0, 0, 0, 0, 1)));
		}

		public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => new(N.Quaternion.Lerp(a.q, b.q, Mathf.Clamp(t, 0, 1)));
		public static Quaternion operator *(Quaternion a, Quaternion b) => new(a.q * b.q);
		public static Vector3 operator *(Quaternion a, Vector3 v) => N.Vector3.Transform(v, a.q);

		public Vector3 eulerAngles {
			get {
				Vector3 f = this * Vector3.forward, r = this * Vector3.right, u = this * Vector3.up;
				return new(Degrees(MathF.Asin(Mathf.Clamp(-f.y, -1, 1))), Degrees(MathF.Atan2(f.x, f.z)), Degrees(MathF.Atan2(r.y, u.y)));
			}
		}

		static float Degrees(float radians) => (radians * 180 / MathF.PI + 360) % 360;
	}

	public static class Mathf {
		public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
	}

	public static class Random {
		public static int Range(int min, int max) => System.Random.Shared.Next(min, max);
	}

	public static class Time {
		public static float deltaTime, unscaledDeltaTime, time, timeScale = 1;
	}

	public static class Application { public static bool isPlaying => true; }

	public enum KeyCode {
		Plus = 43, Minus = 45, A = 97, D = 100, S = 115, W = 119,
		KeypadMinus = 269, KeypadPlus = 270, F1 = 282, F2 = 283, F3 = 284, LeftShift = 304
	}

	// Set by the host; all but held last one frame.
	public static class Input {
		public static HashSet<KeyCode> held = new(), down = new();
		public static HashSet<int> mouseDown = new();
		public static Dictionary<string, float> axes = new();
		public static Vector2 mouseScrollDelta;
		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetMouseButtonDown(int button) => mouseDown.Contains(button);
		/// <summary>
		/// An axis name never set returns 0 here; Unity throws an ArgumentException for an axis not
		/// defined in its Input Manager.
		/// </summary>
		public static float GetAxis(string axis) => axes.GetValueOrDefault(axis);

		internal static void Clear() {
			down.Clear();
			mouseDown.Clear();
			axes.Clear();
			mouseScrollDelta = default;
		}
	}

	public static class Physics {
		/// <summary>
		/// Only SphereCollider components can be hit here, and the hit carries just point and
		/// normal; Unity's Raycast tests every collider shape.
		/// </summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask) {
			hit = default;
			Vector3 d = direction.normalized;
			bool found = false;
			foreach (SphereCollider s in GameObject.all.Where(g => (layerMask >> g.layer & 1) != 0).SelectMany(g => g.components.OfType<SphereCollider>())) {
				Vector3 o = origin - s.transform.position;
				float b = N.Vector3.Dot(o, d), disc = b * b - N.Vector3.Dot(o, o) + s.radius * s.radius, t = -b - MathF.Sqrt(disc);
				if (disc >= 0 && t >= 0 && t <= maxDistance) {
					maxDistance = t;
					found = true;
					hit.point = origin + d * t;
					hit.normal = (hit.point - s.transform.position).normalized;
				}
			}
			return found;
		}
	}

	public static class Engine {
		static List<(MonoBehaviour owner, IEnumerator routine, float at)> routines = new();

		internal static void Run(MonoBehaviour owner, IEnumerator routine) {
			if (routine.MoveNext())
				routines.Add((owner, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
		}

		public static void Frame(float seconds) {
			Time.unscaledDeltaTime = seconds;
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour b in GameObject.all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray()) {
				if (!b || !b.gameObject.activeSelf)
					continue;
				if (!b.started) {
					b.started = true;
					b.Send("Start");
				}
				b.Send("Update");
			}
			var due = routines.FindAll(r => r.at <= Time.time);
			routines.RemoveAll(due.Contains);
			foreach (var r in due.Where(r => r.owner))
				Run(r.owner, r.routine);
			Input.Clear();
		}

		// Unloads the scene.
		public static void Reset() {
			foreach (GameObject g in GameObject.all.ToArray())
				Object.Destroy(g);
			routines.Clear();
			Input.held.Clear();
			Time.timeScale = 1;
		}
	}
}
