// Stand-in for the Unity engine's player loop, not Unity itself: what the engine's side (example/) calls
// to start a scene, run its frames and pass on keys and axes.
using System.Collections;
using System.Linq;

namespace UnityEngine {

	public static class Engine {

		/// <summary>
		/// A new scene: no objects of an earlier one, the clock at 0, no key down.
		/// </summary>
		public static void Reset () {
			GameObject.all.Clear ();
			MonoBehaviour.coroutines.Clear ();
			Input.downFrame.Clear ();
			Input.upFrame.Clear ();
			Input.axes.Clear ();
			Time.frameCount = 0;
			Time.time = Time.fixedTime = 0;
			Application.loadedLevelName = null;
		}

		public static void StartScene () {
			Send ("Start");
		}

		// A key that goes down or up between frames is seen so in the next frame.
		public static void Press (KeyCode key) {
			Input.downFrame [key] = Time.frameCount + 1;
		}

		public static void Release (KeyCode key) {
			Input.upFrame [key] = Time.frameCount + 1;
		}

		public static void SetAxis (string axisName, float value) {
			Input.axes [axisName] = value;
		}

		public static void Frame () {
			Time.frameCount++;
			// One fixed step per frame, so Time.time always equals Time.fixedTime, which Unity
			// keeps apart.
			Time.time = Time.fixedTime = Time.frameCount * Time.fixedDeltaTime;
			Send ("FixedUpdate");
			Send ("Update");
			foreach (IEnumerator routine in MonoBehaviour.coroutines.ToList ()) {
				WaitForSeconds wait = routine.Current as WaitForSeconds;
				if ((wait == null || Time.time >= wait.resumeTime) && !routine.MoveNext ()) {
					MonoBehaviour.coroutines.Remove (routine);
				}
			}
		}

		static void Send (string methodName) {
			foreach (GameObject obj in GameObject.all.ToList ()) {
				if (obj.activeSelf) {
					obj.SendMessage (methodName);
				}
			}
		}
	}
}
