// Stand-in for the Unity engine: objects, components and their life cycle, scenes, frames, input and PlayerPrefs.
// No physics, rendering or sound. Engine is the host's side: the loaded scene's objects and one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public static implicit operator bool(Object o)
		{
			return o != null && !o.destroyed;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Only a GameObject can be cloned here, and its Awake and OnEnable wait for the next
			// Engine.Frame; Unity also clones from a component and wakes an active clone at once.
			GameObject clone = Clone((GameObject)original, null);
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			return clone;
		}

		static GameObject Clone(GameObject original, Transform parent)
		{
			// The clone keeps the original name, unlike Unity, which appends (Clone).
			GameObject clone = new GameObject(original.name);
			clone.tag = original.tag;
			clone.activeSelf = original.activeSelf;
			clone.transform.parent = parent;
			clone.transform.position = original.transform.position;
			clone.transform.rotation = original.transform.rotation;
			foreach (Component c in original.components.Skip(1))
			{
				clone.Attach(c.Copy());
			}
			foreach (Transform child in original.transform.children)
			{
				Clone(child.gameObject, clone.transform);
			}
			return clone;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return Engine.Live().OfType<T>().FirstOrDefault();
		}

		public static void DontDestroyOnLoad(Object target)
		{
			((GameObject)target).kept = true;
		}
	}

	public class GameObject : Object
	{
		public string name;
		public string tag = "Untagged";
		public Transform transform;
		internal bool kept;
		internal List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			activeSelf = true;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeSelf { get; internal set; }

		public bool activeInHierarchy
		{
			get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		internal bool Kept
		{
			get { return kept || (transform.parent != null && transform.parent.gameObject.Kept); }
		}

		public void SetActive(bool value)
		{
			if (value != activeSelf)
			{
				if (!value)
				{
					Engine.Sleep(this);
				}
				activeSelf = value;
				if (value && activeInHierarchy)
				{
					Engine.Wake(this);
				}
			}
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			// Awake and OnEnable wait for the next Engine.Frame, unlike Unity, which runs them
			// inside AddComponent on an active object.
			T component = new T();
			Attach(component);
			return component;
		}

		internal void Attach(Component component)
		{
			component.gameObject = this;
			components.Add(component);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that is not defined gives null here, unlike Unity, which throws.
			return Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		internal bool awoken, isEnabled, started;

		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		internal Component Copy()
		{
			Component copy = (Component)MemberwiseClone();
			copy.awoken = copy.isEnabled = copy.started = false;
			return copy;
		}

		internal object Call(string method, params object[] args)
		{
			MethodInfo info = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return info == null ? null : info.Invoke(this, args);
		}
	}

	public class MonoBehaviour : Component
	{
		public void Invoke(string methodName, float time)
		{
			Engine.Schedule(this, time, () => Call(methodName));
		}

		public void StartCoroutine(string methodName, object value)
		{
			Engine.Step(this, (IEnumerator)Call(methodName, value));
		}
	}

	public class Transform : Component
	{
		/// <summary>
		/// Position and rotation are stored per object and ignore the parent, unlike Unity, where a
		/// child moves with its parent.
		/// </summary>
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		internal List<Transform> children = new List<Transform>();
		private Transform parentTransform;

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				// The previous parent keeps this child in its list, unlike Unity, which moves it.
				parentTransform = value;
				if (value != null)
				{
					value.children.Add(this);
				}
			}
		}
	}

	public class Camera : Component
	{
	}

	public class Rigidbody : Component
	{
		public bool freezeRotation;
	}

	public class SpaceAttribute : Attribute
	{
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public static class Engine
	{
		public static List<GameObject> objects = new List<GameObject>();
		static List<(MonoBehaviour owner, float due, Action run)> timers = new List<(MonoBehaviour, float, Action)>();

		// One frame: the scene that was asked for, Awake/OnEnable, Start, Update, then due Invoke calls and coroutines.
		public static void Frame()
		{
			SceneManager.LoadPending();
			// Each frame lasts a fixed 1/60 second times timeScale, unlike Unity's measured frame
			// time.
			Time.deltaTime = Time.timeScale / 60f;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			foreach (GameObject o in objects.Where(o => o.activeInHierarchy).ToList())
			{
				Wake(o);
			}
			foreach (Component c in Live().Where(c => !c.started))
			{
				c.started = true;
				c.Call("Start");
			}
			foreach (Component c in Live())
			{
				if (c.isEnabled && c.gameObject.activeInHierarchy)
				{
					c.Call("Update");
				}
			}
			foreach (var timer in timers.Where(t => t.due <= Time.time).ToList())
			{
				timers.Remove(timer);
				if (timer.owner)
				{
					timer.run();
				}
			}
			Input.touches = new Touch[0];
			Input.keysUp.Clear();
		}

		// the components of the active objects
		public static List<Component> Live()
		{
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToList();
		}

		internal static void Wake(GameObject o)
		{
			foreach (Component c in o.components.ToList())
			{
				if (!c.awoken)
				{
					c.awoken = true;
					c.Call("Awake");
				}
				if (!c.isEnabled)
				{
					c.isEnabled = true;
					c.Call("OnEnable");
				}
			}
			foreach (Transform child in o.transform.children.Where(t => t.gameObject.activeSelf))
			{
				Wake(child.gameObject);
			}
		}

		internal static void Sleep(GameObject o)
		{
			foreach (Component c in o.components.Where(c => c.isEnabled))
			{
				c.isEnabled = false;
				c.Call("OnDisable");
			}
			foreach (Transform child in o.transform.children)
			{
				Sleep(child.gameObject);
			}
		}

		internal static void Unload()
		{
			foreach (GameObject o in objects.Where(o => !o.Kept).ToList())
			{
				Sleep(o);
				o.destroyed = true;
				// No OnDestroy is called, unlike Unity, which calls it on each object a scene load
				// destroys.
				o.components.ForEach(c => c.destroyed = true);
				objects.Remove(o);
			}
			Time.timeSinceLevelLoad = 0;
		}

		internal static void Schedule(MonoBehaviour owner, float delay, Action run)
		{
			timers.Add((owner, Time.time + delay, run));
		}

		internal static void Step(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine.MoveNext())
			{
				WaitForSeconds wait = routine.Current as WaitForSeconds;
				Schedule(owner, wait == null ? 0 : wait.seconds, () => Step(owner, routine));
			}
		}
	}

	public static class Time
	{
		public static float time, deltaTime, timeSinceLevelLoad;
		public static float timeScale = 1;
	}

	public enum KeyCode
	{
		Escape
	}

	public enum TouchPhase
	{
		Began, Moved
	}

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position, deltaPosition;
	}

	// The host sets what the player does for the next frame.
	public static class Input
	{
		public static Vector3 acceleration;
		public static Touch[] touches = new Touch[0];
		public static List<KeyCode> keysUp = new List<KeyCode>();

		public static int touchCount
		{
			get { return touches.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return keysUp.Contains(key);
		}
	}

	public static class AudioListener
	{
		public static bool pause;
	}

	public enum RuntimePlatform
	{
		OSXPlayer, IPhonePlayer, LinuxPlayer
	}

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;

		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL " + url);
		}

		public static void LoadLevel(string name)
		{
			SceneManager.LoadScene(name);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public static class Resources
	{
		public static Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			// A missing path throws KeyNotFoundException, unlike Unity, which returns null.
			return assets[path];
		}
	}

	// Kept as key=value lines in the file PLAYERPREFS names, else PlayerPrefs.txt, written on each set.
	public static class PlayerPrefs
	{
		static string path = Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "PlayerPrefs.txt";
		static Dictionary<string, string> prefs = File.Exists(path)
			? File.ReadLines(path).Where(l => l.Contains('=')).ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1))
			: new Dictionary<string, string>();

		public static bool HasKey(string key)
		{
			return prefs.ContainsKey(key);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			int value;
			return int.TryParse(GetString(key), out value) ? value : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			string value;
			return prefs.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			SetString(key, value.ToString());
		}

		public static void SetString(string key, string value)
		{
			prefs[key] = value;
			// Each set writes the file at once, where Unity keeps changes until PlayerPrefs.Save
			// or quitting.
			File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value));
		}

		public static void DeleteAll()
		{
			prefs.Clear();
			File.Delete(path);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single
	}

	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static string active, pending;

		public static Scene GetActiveScene()
		{
			return new Scene { name = active };
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			pending = sceneName;
		}

		// The scene asked for replaces the loaded one, all but what DontDestroyOnLoad keeps.
		internal static void LoadPending()
		{
			if (pending != null)
			{
				Console.WriteLine("Scene " + pending);
				Engine.Unload();
				active = pending;
				pending = null;
				scenes[active]();
			}
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		private List<UnityAction> calls = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			calls.Add(call);
		}

		public void RemoveListener(UnityAction call)
		{
			calls.Remove(call);
		}

		public void Invoke()
		{
			foreach (UnityAction call in calls.ToArray())
			{
				call();
			}
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text = "";
		public Color color = new Color(0f, 0f, 0f, 1f);
	}

	public class Image : Component
	{
		public Color color = new Color(1f, 1f, 1f, 1f);
	}
}
