// A stand-in of the Unity engine (not Unity itself): objects, components, physics, input and the frame
// loop that plays the host's part, with only what src/ and the example call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		// As in Unity, a destroyed object equals null and an object reads as a bool.
		static bool Gone(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || Gone(a) && Gone(b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Gone(o);
		public override bool Equals(object other) => base.Equals(other);
		public override int GetHashCode() => base.GetHashCode();

		// Copies a GameObject (a prefab or a live one) with its components into the scene.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			var from = (GameObject)original;
			var copy = new GameObject(from.name) { tag = from.tag };
			copy.transform.position = position;
			foreach (var c in from.components.Skip(1)) copy.Add(c.Clone());
			return copy;
		}
		public static void Destroy(Object o) => Engine.doomed.Add((GameObject)o);
		public static void DontDestroyOnLoad(Object o) => ((GameObject)o).kept = true;
		public static T[] FindObjectsOfType<T>() where T : Component =>
			Engine.live.Where(g => g.activeSelf).SelectMany(g => g.components.OfType<T>()).ToArray();
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform;
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;
		readonly bool prefab;

		// A prefab lies outside the scene: it is never updated, found or hit, only copied by Instantiate.
		public GameObject(string name, bool prefab = false) {
			this.name = name;
			this.prefab = prefab;
			if (!prefab) Engine.live.Add(this);
			Add(new Transform());
		}
		public GameObject gameObject => this;
		public bool activeSelf { get; private set; } = true;
		public T AddComponent<T>() where T : Component, new() => (T)Add(new T());
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public static GameObject Find(string name) => Engine.live.FirstOrDefault(g => g.activeSelf && g.name == name);

		internal Component Add(Component c) {
			c.gameObject = this;
			// A RectTransform takes the place of the Transform, as on a UI object.
			if (c is Transform t) transform = t;
			components.Add(c);
			if (activeSelf && !prefab) Engine.Wake(c);
			return c;
		}
		public void SetActive(bool value) {
			if (activeSelf == value) return;
			activeSelf = value;
			if (prefab) return;
			foreach (var c in components.ToArray()) {
				if (value) Engine.Wake(c);
				else Engine.Call(c, "OnDisable");
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		internal bool awake, started;
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		internal Component Clone() {
			var c = (Component)MemberwiseClone();
			c.awake = c.started = false;
			return c;
		}
	}

	public class Transform : Component {
		public Vector3 position;
		public void Translate(float x, float y, float z) => position += new Vector3(x, y, z);
	}
	public class RectTransform : Transform { }

	public class MonoBehaviour : Component {
		// Unity's console: kept apart from what the player sees.
		public static void print(object message) => Console.Error.WriteLine(message);
	}

	public sealed class ExecuteInEditModeAttribute : Attribute { }

	public class TextMesh : Component {
		public string text;
		public Color color;
	}

	// A box of one unit around its object's position.
	public class Collider : Component { }

	public struct RaycastHit {
		public Collider collider;
	}

	public class Collision {
		public GameObject gameObject;
	}

	public static class Physics {
		// The nearest collider that the ray meets.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) {
			hitInfo = default;
			float best = float.MaxValue;
			foreach (var c in Object.FindObjectsOfType<Collider>()) {
				float near = 0, far = float.MaxValue;
				for (int i = 0; i < 3; i++) {
					float o = origin[i] - c.transform.position[i], d = direction[i];
					if (d == 0) {
						if (Math.Abs(o) >= .5f) far = -1;
						continue;
					}
					float enter = (-.5f - o) / d, leave = (.5f - o) / d;
					near = Math.Max(near, Math.Min(enter, leave));
					far = Math.Min(far, Math.Max(enter, leave));
				}
				if (near <= far && near < best) {
					best = near;
					hitInfo.collider = c;
				}
			}
			return hitInfo.collider;
		}
	}

	public static class Time {
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public enum KeyCode { W, A, S, D, Return, Escape }

	public static class Input {
		internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		public static bool GetKey(KeyCode key) => pressed.Contains(key);
		public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
		// The host's part: the key is down for the next frame only, then released.
		public static void Press(KeyCode key) => pressed.Add(key);
	}

	// A renderer's part: nothing is drawn here.
	public static class Debug {
		public static void DrawLine(Vector3 start, Vector3 end) { }
	}

	// A renderer's part: keeps the last colour and the cubes of this frame's gizmos.
	public static class Gizmos {
		public static Color color;
		public static readonly List<Vector3> drawn = new List<Vector3>();
		public static void DrawWireCube(Vector3 center, Vector3 size) => drawn.Add(center);
	}

	// The host's part, as Unity plays it.
	public static class Engine {
		internal static readonly List<GameObject> live = new List<GameObject>();
		internal static readonly List<GameObject> doomed = new List<GameObject>();
		internal static string sceneToLoad;
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		// Builds the scene of the name that SceneManager.LoadScene was given.
		public static Action<string> loadScene;

		// The scripts' magic methods are found by name; an exception is logged, as Unity's console
		// does, and the frame goes on.
		internal static void Call(Component c, string method, params object[] args) {
			try {
				c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, args);
			} catch (TargetInvocationException e) {
				Console.Error.WriteLine(e.InnerException);
			}
		}
		internal static void Wake(Component c) {
			if (!c.awake) {
				c.awake = true;
				Call(c, "Awake");
			}
			Call(c, "OnEnable");
		}

		public static void Frame() {
			// What is made or shown during this frame starts on the next.
			var scene = live.Where(g => g.activeSelf).ToList();
			foreach (var g in scene)
				foreach (var c in g.components.ToArray())
					if (g.activeSelf && !c.started) {
						c.started = true;
						Call(c, "Start");
					}
			Gizmos.drawn.Clear();
			foreach (var name in new[] { "Update", "OnDrawGizmos" })
				foreach (var g in scene)
					foreach (var c in g.components.ToArray())
						if (g.activeSelf && c.started) Call(c, name);
			var colliders = Object.FindObjectsOfType<Collider>();
			var now = new HashSet<(Collider, Collider)>();
			foreach (var a in colliders)
				foreach (var b in colliders) {
					var d = a.transform.position - b.transform.position;
					if (a != b && Math.Abs(d.x) < 1 && Math.Abs(d.y) < 1 && Math.Abs(d.z) < 1 && now.Add((a, b)) && !touching.Contains((a, b)))
						foreach (var c in a.gameObject.components.ToArray()) Call(c, "OnCollisionEnter", new Collision { gameObject = b.gameObject });
				}
			touching = now;
			foreach (var g in doomed) Remove(g);
			doomed.Clear();
			if (sceneToLoad != null) {
				var name = sceneToLoad;
				sceneToLoad = null;
				foreach (var g in live.Where(g => !g.kept).ToArray()) Remove(g);
				loadScene?.Invoke(name);
			}
			Time.time += 1 / 60f;
			Time.frameCount++;
			Input.pressed.Clear();
		}

		// Empties the scene, kept objects too, and sets the clock back to 0.
		public static void Reset() {
			foreach (var g in live.ToArray()) Remove(g);
			Time.time = 0;
		}

		static void Remove(GameObject g) {
			g.SetActive(false);
			g.destroyed = true;
			g.components.ForEach(c => c.destroyed = true);
			live.Remove(g);
		}
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		// Carried out at the end of the frame.
		public static void LoadScene(string sceneName) => Engine.sceneToLoad = sceneName;
	}
}

namespace UnityEngine.UI {
	public class Image : Component {
		public float fillAmount;
	}
}
