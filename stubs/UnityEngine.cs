// Stand-in for the Unity engine: the members that the scripts call, plus the host's entries
// (PlayerLoop.Step, Input, GameObject.SendMessage).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		/// <summary>
		/// Only a null reference is false here, whereas in Unity a destroyed object also converts
		/// to false.
		/// </summary>
		public static implicit operator bool (Object o) => !ReferenceEquals (o, null);
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component> ();
		bool active = true;

		// Made into the active scene, as in the engine.
		public GameObject (string name)
		{
			this.name = name;
			SceneManager.objects.Add (this);
			transform = AddComponent<Transform> ();
		}

		public bool activeSelf => active;

		public void SetActive (bool value)
		{
			active = value;
			PlayerLoop.Awaken (this);
		}

		public bool CompareTag (string value) => tag == value;

		public T AddComponent<T> () where T : Component, new()
		{
			T component = new T ();
			component.gameObject = this;
			components.Add (component);
			PlayerLoop.Awaken (this);
			return component;
		}

		public T GetComponent<T> () where T : class => components.OfType<T> ().FirstOrDefault ();

		// Calls the method, public or not, on each behaviour that has it; says whether any had it.
		public bool SendMessage (string method, object value = null)
			=> components.OfType<MonoBehaviour> ().ToList ().Count (b => PlayerLoop.Call (b, method, value)) > 0;
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform => gameObject.transform;

		public T GetComponent<T> () where T : class => gameObject.GetComponent<T> ();
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken, started;

		public static void print (object message) => Console.WriteLine ("[log] " + message);

		// Runs to the first yield now; the player loop resumes it.
		public void StartCoroutine (IEnumerator routine) => PlayerLoop.Resume (new PlayerLoop.Routine { steps = routine });

		public void Invoke (string method, float time) => PlayerLoop.Resume (new PlayerLoop.Routine { steps = CallLater (method, time), invoke = (this, method) });

		public void CancelInvoke (string method) => PlayerLoop.routines.RemoveAll (r => r.invoke == (this, method));

		IEnumerator CallLater (string method, float time)
		{
			yield return new WaitForSeconds (time);
			PlayerLoop.Call (this, method, null);
		}
	}

	// The frame loop that the engine runs; the host calls Step with the real seconds of one frame.
	public static class PlayerLoop
	{
		internal class Routine
		{
			public IEnumerator steps;
			public double wakeAt;
			public int frame;
			public (MonoBehaviour, string) invoke;
		}

		internal static List<Routine> routines = new List<Routine> ();
		internal static bool loading;
		static double now, fixedTime;
		static int frame;
		const float fixedStep = 0.02f;

		public static void Step (float seconds)
		{
			SceneManager.SwitchIfDue ();
			frame++;
			Send ("Start");
			fixedTime += seconds * Time.timeScale;
			while (fixedTime > fixedStep - 1e-6) {
				fixedTime -= fixedStep;
				Time.deltaTime = fixedStep;
				Send ("FixedUpdate");
			}
			Time.deltaTime = seconds * Time.timeScale;
			now += Time.deltaTime;
			Send ("Update");
			foreach (Routine routine in routines.ToList ()) {
				if (routine.frame < frame && now + 1e-4 >= routine.wakeAt) {
					Resume (routine);
				}
			}
		}

		// Start runs once, before the first other message.
		static void Send (string message)
		{
			foreach (MonoBehaviour behaviour in SceneManager.objects.Where (o => o.activeSelf)
				.SelectMany (o => o.components.OfType<MonoBehaviour> ()).Where (b => b.awoken).ToList ()) {
				if (!behaviour.started) {
					behaviour.started = true;
					Call (behaviour, "Start", null);
				}
				if (message != "Start") {
					Call (behaviour, message, null);
				}
			}
		}

		internal static void Awaken (GameObject gameObject)
		{
			if (loading || !gameObject.activeSelf) {
				return;
			}
			foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour> ().Where (b => !b.awoken).ToList ()) {
				behaviour.awoken = true;
				Call (behaviour, "Awake", null);
			}
		}

		internal static void Resume (Routine routine)
		{
			routine.frame = frame;
			routines.Remove (routine);
			if (routine.steps.MoveNext ()) {
				WaitForSeconds wait = routine.steps.Current as WaitForSeconds;
				routine.wakeAt = now + (wait == null ? 0 : wait.seconds);
				routines.Add (routine);
			}
		}

		// As in the engine, an exception in a script is logged and the frame goes on.
		internal static bool Call (MonoBehaviour behaviour, string method, object value)
		{
			MethodInfo info = behaviour.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (info == null) {
				return false;
			}
			try {
				info.Invoke (behaviour, info.GetParameters ().Length == 0 ? null : new[] { value });
			} catch (Exception e) {
				Debug.LogError ((e.InnerException ?? e).Message);
			}
			return true;
		}
	}

	public static class Time
	{
		public static float timeScale = 1;
		public static float deltaTime { get; internal set; }
	}

	// Set by the host: the left mouse button and the "Mouse X" axis.
	public static class Input
	{
		public static bool leftButton;
		public static float mouseX;

		public static bool GetMouseButton (int button) => button == 0 && leftButton;

		public static float GetAxis (string axis) => axis == "Mouse X" ? mouseX : 0;
	}

	// Kept in a file in the current folder, so values last from one run to the next.
	public static class PlayerPrefs
	{
		const string file = "PlayerPrefs.txt";
		static Dictionary<string, int> values = File.Exists (file) ? File.ReadAllLines (file)
			.Select (l => l.Split ('\t')).ToDictionary (p => p [0], p => int.Parse (p [1])) : new Dictionary<string, int> ();

		public static int GetInt (string key) => values.GetValueOrDefault (key);

		public static void SetInt (string key, int value)
		{
			values [key] = value;
			File.WriteAllLines (file, values.Select (p => p.Key + "\t" + p.Value));
		}

		public static void DeleteAll ()
		{
			values = new Dictionary<string, int> ();
			File.Delete (file);
		}
	}

	// No browser or speaker here: what they would do is written to the console.
	public static class Application
	{
		public static void OpenURL (string url) => Console.WriteLine ("[open " + url + "]");

		public static void Quit () => Console.WriteLine ("[quit]");
	}

	public static class Debug
	{
		public static void LogError (object message) => Console.WriteLine ("[error] " + message);
	}

	public class AudioClip : Object { }

	public class AudioSource : Component
	{
		public float volume = 1;

		/// <summary>
		/// Prints the clip's name instead of playing it, unlike Unity, which plays the clip on the
		/// source.
		/// </summary>
		public void PlayOneShot (AudioClip clip) => Console.WriteLine ("[sound " + clip.name + "]");
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 up => new Vector3 (0, 1, 0);

		public float magnitude => (float)Math.Sqrt (x * x + y * y + z * z);

		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);

		public override string ToString () => string.Format (CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public static Quaternion identity => new Quaternion { w = 1 };

		public static Quaternion AngleAxis (float angle, Vector3 axis)
		{
			double half = angle * Math.PI / 360;
			Vector3 v = axis * (float)(Math.Sin (half) / axis.magnitude);
			return new Quaternion { x = v.x, y = v.y, z = v.z, w = (float)Math.Cos (half) };
		}

		public static Quaternion operator * (Quaternion a, Quaternion b)
		{
			return new Quaternion {
				x = a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				y = a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				z = a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				w = a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z
			};
		}

		public static Vector3 operator * (Quaternion q, Vector3 v)
		{
			Quaternion p = q * new Quaternion { x = v.x, y = v.y, z = v.z } * new Quaternion { x = -q.x, y = -q.y, z = -q.z, w = q.w };
			return new Vector3 (p.x, p.y, p.z);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1; }

		public static Color red => new Color (1, 0, 0);
	}

	public static class Mathf
	{
		public static int FloorToInt (float f) => (int)Math.Floor (f);

		public static float Clamp (float value, float min, float max) => Math.Min (Math.Max (value, min), max);

		public static float Lerp (float a, float b, float t) => a + (b - a) * Clamp (t, 0, 1);
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;

		public void RotateAround (Vector3 point, Vector3 axis, float angle)
		{
			Quaternion turn = Quaternion.AngleAxis (angle, axis);
			position = point + turn * (position - point);
			rotation = turn * rotation;
		}
	}

	public class Camera : Component
	{
		public float fieldOfView = 60;

		// The active camera tagged "MainCamera".
		public static Camera main => SceneManager.objects.Where (o => o.activeSelf && o.CompareTag ("MainCamera"))
			.Select (o => o.GetComponent<Camera> ()).FirstOrDefault (c => c);
	}

	public class Material
	{
		public Color color;
	}

	public class MeshRenderer : Component
	{
		/// <summary>
		/// A plain field shared by every reader, unlike Unity, where renderer.material makes a
		/// per-renderer copy of the material on first access.
		/// </summary>
		public Material material = new Material ();
	}

	public class Animator : Component
	{
		Dictionary<string, bool> bools = new Dictionary<string, bool> ();

		public void SetBool (string name, bool value) => bools [name] = value;

		public bool GetBool (string name) => bools.GetValueOrDefault (name);
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public Vector3 velocity;
	}

	public class Collider : Component
	{
		/// <summary>
		/// Looks only on the collider's own object, unlike Unity, which also finds a Rigidbody on a
		/// parent.
		/// </summary>
		public Rigidbody attachedRigidbody => GetComponent<Rigidbody> ();
	}

	public class Collision
	{
		public GameObject gameObject;
		public Vector3 relativeVelocity;
	}

	public class ControllerColliderHit
	{
		public Collider collider;
		public Vector3 moveDirection;
	}

	public class Sprite : Object { }

	public class WaitForSeconds
	{
		public float seconds;

		public WaitForSeconds (float seconds) => this.seconds = seconds;
	}

	public class AsyncOperation
	{
		public bool allowSceneActivation = true;
		internal int buildIndex;
	}

	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute (string header) { }
	}

	public class HideInInspectorAttribute : Attribute { }
}
