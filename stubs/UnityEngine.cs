// Stand-in for the Unity engine (UnityEngine), not Unity itself: only the members that the game's scripts call,
// and those that the engine's side (example/) needs to build the scene and read it back.
// It keeps what it is given; there is no physics simulation and no renderer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public enum KeyCode { W, A, D, UpArrow, LeftArrow, RightArrow, Escape }

	public enum ForceMode { Force, Impulse }

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public float sqrMagnitude {
			get { return x * x + y * y + z * z; }
		}

		public void Normalize () {
			float length = MathF.Sqrt (sqrMagnitude);
			// Only an exact zero length gives zero; Unity also zeroes vectors shorter than 1e-5.
			this = length > 0 ? this * (1 / length) : new Vector3 (0, 0, 0);
		}

		public static Vector3 operator * (Vector3 v, float f) {
			return new Vector3 (v.x * f, v.y * f, v.z * f);
		}
	}

	public static class Mathf {
		public const float PI = MathF.PI;

		public static float Abs (float f) { return MathF.Abs (f); }

		public static float Atan (float f) { return MathF.Atan (f); }

		public static float Tan (float f) { return MathF.Tan (f); }

		public static float Sign (float f) { return f >= 0 ? 1 : -1; }
	}

	public class GameObject {
		internal static List<GameObject> all = new List<GameObject> ();

		List<Component> components = new List<Component> ();

		public string name;
		/// <summary>
		/// Null until set; Unity starts each object as "Untagged".
		/// </summary>
		public string tag;
		public Transform transform;

		public bool activeSelf { get; private set; } = true;

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform> ();
			all.Add (this);
		}

		public T AddComponent<T> () where T : Component, new() {
			T component = new T ();
			component.gameObject = this;
			components.Add (component);
			return component;
		}

		public T GetComponent<T> () {
			return components.OfType<T> ().FirstOrDefault ();
		}

		public T[] GetComponents<T> () {
			return components.OfType<T> ().ToArray ();
		}

		public void SetActive (bool value) {
			// Only the flag changes: no OnEnable or OnDisable, unlike Unity.
			activeSelf = value;
		}

		/// <summary>
		/// Calls the method of that name, public or not, on each behaviour of this object, as Unity does.
		/// </summary>
		public void SendMessage (string methodName, object value = null) {
			foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour> ()) {
				MethodInfo method = behaviour.GetType ().GetMethod (methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (method != null) {
					method.Invoke (behaviour, method.GetParameters ().Length == 0 ? null : new [] { value });
				}
			}
		}

		public static GameObject Find (string name) {
			return all.FirstOrDefault (obj => obj.activeSelf && obj.name == name);
		}

		public static GameObject[] FindGameObjectsWithTag (string tag) {
			// An undefined tag gives an empty array here; Unity throws.
			return all.Where (obj => obj.activeSelf && obj.tag == tag).ToArray ();
		}
	}

	public class Component {
		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}
	}

	public class Transform : Component {
		public Vector3 position;
		public Vector3 localScale = new Vector3 (1, 1, 1);

		// No parents here: the scale in the world is the object's own.
		public Vector3 lossyScale {
			get { return localScale; }
		}
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public bool useGravity = true;

		// Mass 1: a force acts over one fixed step, an impulse at once.
		public void AddForce (float x, float y, float z, ForceMode mode) {
			float step = mode == ForceMode.Force ? Time.fixedDeltaTime : 1;
			velocity = new Vector3 (velocity.x + x * step, velocity.y + y * step, velocity.z + z * step);
		}
	}

	public class Collider : Component {
		internal HashSet<Collider> ignored = new HashSet<Collider> ();
	}

	public class Collision {
		public GameObject gameObject { get; private set; }

		public Collision (GameObject gameObject) {
			this.gameObject = gameObject;
		}
	}

	public static class Physics {
		public static void IgnoreCollision (Collider collider1, Collider collider2, bool ignore = true) {
			if (ignore) {
				collider1.ignored.Add (collider2);
				collider2.ignored.Add (collider1);
			} else {
				collider1.ignored.Remove (collider2);
				collider2.ignored.Remove (collider1);
			}
		}

		public static bool GetIgnoreCollision (Collider collider1, Collider collider2) {
			return collider1.ignored.Contains (collider2);
		}
	}

	public class Camera : Component {
		public float fieldOfView = 60;
	}

	public class LODGroup : Component {
		public int forcedLevel { get; private set; } = -1;

		public void ForceLOD (int index) {
			forcedLevel = index;
		}
	}

	public class MonoBehaviour : Component {
		internal static List<IEnumerator> coroutines = new List<IEnumerator> ();

		// Runs the routine to its first yield; the frame loop resumes it.
		public void StartCoroutine (IEnumerator routine) {
			if (routine.MoveNext ()) {
				coroutines.Add (routine);
			}
		}
	}

	public class WaitForSeconds {
		internal float resumeTime;

		public WaitForSeconds (float seconds) {
			resumeTime = Time.time + seconds;
		}
	}

	public static class Time {
		public static float time { get; internal set; }
		public static float fixedTime { get; internal set; }
		public static int frameCount { get; internal set; }

		public static float fixedDeltaTime {
			// Fixed at 0.02, Unity's default, which Unity lets you set.
			get { return 0.02f; }
		}
	}

	public static class Input {
		// The frame in which each key is down or up, and each axis' value.
		internal static Dictionary<KeyCode, int> downFrame = new Dictionary<KeyCode, int> ();
		internal static Dictionary<KeyCode, int> upFrame = new Dictionary<KeyCode, int> ();
		internal static Dictionary<string, float> axes = new Dictionary<string, float> ();

		public static bool GetKeyDown (KeyCode key) {
			return downFrame.TryGetValue (key, out int frame) && frame == Time.frameCount;
		}

		public static bool GetKeyUp (KeyCode key) {
			return upFrame.TryGetValue (key, out int frame) && frame == Time.frameCount;
		}

		public static float GetAxis (string axisName) {
			return axes.TryGetValue (axisName, out float value) ? value : 0;
		}
	}

	public static class PlayerPrefs {
		static Dictionary<string, string> values = new Dictionary<string, string> ();

		public static string GetString (string key, string defaultValue = "") {
			return values.TryGetValue (key, out string value) ? value : defaultValue;
		}

		public static void SetString (string key, string value) {
			values [key] = value;
		}
	}

	public static class Application {
		// The level last asked for, null while the scene stays.
		public static string loadedLevelName { get; internal set; }

		public static void LoadLevel (string name) {
			// This only records the name; unlike Unity, the scene keeps running.
			loadedLevelName = name;
		}
	}

	public static class Screen {
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;

		public static void SetResolution (int width, int height, bool fullscreen) {
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class QualitySettings {
		// The project's quality levels, as its settings name them.
		public static string[] names = new string[0];

		static int level;

		public static void SetQualityLevel (int index, bool applyExpensiveChanges) {
			level = index;
		}

		public static int GetQualityLevel () {
			return level;
		}
	}
}
