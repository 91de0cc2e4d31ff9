// Stand-in for the Unity engine, which is not served here and not rebuilt: only the members that the game's
// scripts, the example and the tests call, with Unity's script lifecycle on a simulated clock (Engine.Run).
// Nothing is rendered, no physics runs and Android is not there: the host reports contacts with SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

#pragma warning disable 660, 661
namespace UnityEngine
{
	public enum HideFlags { None = 0, HideAndDontSave = 61 }

	public class SerializeField : Attribute { }

	public class Object
	{
		public string name;
		internal bool destroyed;

		// As in Unity, a destroyed object compares equal to null.
		static bool IsNull(Object o) => (object)o == null || o.destroyed;
		public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);

		public static void DestroyImmediate(Object o)
		{
			if (IsNull(o)) return;
			if (o is GameObject g)
			{
				foreach (Transform child in g.transform.children.ToList()) DestroyImmediate(child.gameObject);
				foreach (Component c in g.components.ToList()) DestroyImmediate(c);
				g.transform.SetParent(null);
				Engine.objects.Remove(g);
			}
			else if (o is MonoBehaviour b)
			{
				Engine.SetLive(b, false);
				if (b.awoken) Engine.Call(b, "OnDestroy");
			}
			if (o is Component component) component.gameObject.components.Remove(component);
			o.destroyed = true;
		}

		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object =>
			Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public HideFlags hideFlags;
		public Transform transform { get; }
		public bool activeSelf { get; private set; } = true;
		internal List<Component> components = new List<Component>();

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			activeSelf = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			Engine.Refresh(this);
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		/// <summary>
		/// Any tag string is accepted and an unknown one just gives null, unlike Unity, which
		/// throws for a tag not defined in the project.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

		public void SendMessage(string methodName, object value)
		{
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) Engine.Call(b, methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Quaternion rotation;
		public Transform parent { get; private set; }
		internal List<Transform> children = new List<Transform>();

		public Vector3 position
		{
			// Position is the parent's position plus localPosition with no rotation or scale
			// applied, unlike Unity, where the parent's rotation and scale transform the local
			// position.
			get => parent == null ? localPosition : parent.position + localPosition;
			set => localPosition = parent == null ? value : value - parent.position;
		}

		// As in Unity, the object keeps its world position.
		public void SetParent(Transform newParent)
		{
			Vector3 keep = position;
			parent?.children.Remove(this);
			parent = newParent;
			newParent?.children.Add(this);
			position = keep;
		}

		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken, live, started;

		public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.time + time));
		public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.target == this && i.method == methodName);

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine { routine = routine, owner = this };
			Engine.routines.Add(c);
			Engine.Step(c);
			return c;
		}

		public void StopCoroutine(IEnumerator routine) => Engine.routines.Where(c => c.routine == routine).ToList().ForEach(c => c.stopped = true);
		public void StopCoroutine(Coroutine routine) => routine.stopped = true;
	}

	public class Coroutine
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal bool stopped;
		internal int frame;
		internal double at;
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>
	/// The host's side of the stand-in: the scene builders that LoadScene reads and the simulated clock.
	/// </summary>
	public static class Engine
	{
		public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<(MonoBehaviour target, string method, double at)> invokes = new List<(MonoBehaviour, string, double)>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<Action> endOfFrame = new List<Action>();
		internal static int frame;
		internal static double time => frame / 60.0;
		static bool building;

		/// <summary>Runs the game for this many seconds, a frame each 1/60 s.</summary>
		public static void Run(float seconds)
		{
			for (int n = (int)Math.Round(seconds * 60); n > 0; n--)
			{
				frame++;
				List<MonoBehaviour> live = objects.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.live).ToList();
				foreach (MonoBehaviour b in live.Where(b => b.live && !b.started).ToList())
				{
					b.started = true;
					Call(b, "Start");
				}
				foreach (MonoBehaviour b in live.Where(b => b.live)) Call(b, "Update");
				foreach (var invoke in invokes.Where(i => i.at <= time + 1e-4).OrderBy(i => i.at).ToList())
				{
					invokes.Remove(invoke);
					if (!invoke.target.destroyed) Call(invoke.target, invoke.method);
				}
				foreach (Coroutine c in routines.Where(c => !c.stopped && c.frame < frame && c.at <= time + 1e-4).ToList())
				{
					if (!c.stopped) Step(c);
				}
				routines.RemoveAll(c => c.stopped);
				foreach (MonoBehaviour b in live.Where(b => b.live)) Call(b, "LateUpdate");
				endOfFrame.ForEach(a => a());
				endOfFrame.Clear();
			}
		}

		internal static void Step(Coroutine c)
		{
			if (!c.routine.MoveNext())
			{
				c.stopped = true;
				return;
			}
			c.frame = frame;
			c.at = time + (c.routine.Current is WaitForSeconds wait ? wait.seconds : 0);
		}

		internal static void LoadScene(int index)
		{
			foreach (GameObject g in objects.Where(g => g.transform.parent == null && g.hideFlags != HideFlags.HideAndDontSave).ToList())
				Object.DestroyImmediate(g);
			// Every object of the scene exists before any Awake, as in Unity.
			building = true;
			scenes[index]();
			building = false;
			foreach (GameObject g in objects.Where(g => g.transform.parent == null).ToList()) Refresh(g);
		}

		// Brings each script of this object and its children in line with whether it is active in the hierarchy.
		internal static void Refresh(GameObject g)
		{
			if (building) return;
			foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
			{
				if (g.activeInHierarchy && !b.awoken)
				{
					b.awoken = true;
					Call(b, "Awake");
				}
				if (!b.destroyed) SetLive(b, g.activeInHierarchy);
			}
			foreach (Transform child in g.transform.children.ToList()) Refresh(child.gameObject);
		}

		internal static void SetLive(MonoBehaviour b, bool live)
		{
			if (b.live == live) return;
			b.live = live;
			if (!live) routines.Where(c => c.owner == b).ToList().ForEach(c => c.stopped = true);
			Call(b, live ? "OnEnable" : "OnDisable");
		}

		// Calls a script's own method by name, private ones too, as Unity does.
		internal static void Call(object target, string method, params object[] args)
		{
			MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			// The return value is dropped, so a Start or message method returning IEnumerator does
			// not run as a coroutine here, unlike Unity, which starts it as one.
			m?.Invoke(target, m.GetParameters().Length == 0 ? null : args);
		}
	}

	public class Collider : Component { }

	public class Animator : Component
	{
		public string state;
		/// <summary>
		/// Only records the state name and no animation runs, unlike Unity, which plays the state.
		/// </summary>
		public void Play(string stateName) => state = stateName;
	}

	public class AudioClip : Object { }

	public class AudioSource : Component
	{
		/// <summary>
		/// No sound is made: the clip's name is logged, unlike Unity, which plays the clip through
		/// the source.
		/// </summary>
		public void PlayOneShot(AudioClip clip) => Debug.Log("Sound: " + clip.name);
	}

	public class Sprite : Object { }

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static float Distance(Vector3 a, Vector3 b) => (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			float distance = Distance(current, target);
			if (distance <= maxDistanceDelta) return target;
			float f = maxDistanceDelta / distance;
			return new Vector3(current.x + (target.x - current.x) * f, current.y + (target.y - current.y) * f, current.z + (target.z - current.z) * f);
		}
	}

	public struct Quaternion
	{
		public Vector3 eulerAngles;
		public static Quaternion Euler(Vector3 euler) => new Quaternion { eulerAngles = euler };
	}

	public static class Mathf
	{
		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class Time
	{
		public static float time => (float)Engine.time;
		/// <summary>
		/// Every frame lasts exactly 1/60 s here, whereas Unity's deltaTime is the measured frame
		/// time, which varies.
		/// </summary>
		public static float deltaTime => 1f / 60;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Application
	{
		public static int targetFrameRate;
		public static string identifier = "com.example.endlessrunner";
		public static string persistentDataPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), identifier);
	}

	/// <summary>Kept in memory; read from persistentDataPath on first use and written there by Save.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, int> values;
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
		static Dictionary<string, int> Values => values ??= File.Exists(FilePath)
			? File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
			: new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out int value) ? value : defaultValue;
		public static void SetInt(string key, int value) => Values[key] = value;
		public static void DeleteAll() => values = new Dictionary<string, int>();

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value));
		}
	}

	public static class ScreenCapture
	{
		// The renderer is not rebuilt: the capture is a blank one-pixel PNG, written at the end of the frame as in Unity.
		public static void CaptureScreenshot(string filename) => Engine.endOfFrame.Add(() =>
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllBytes(Path.Combine(Application.persistentDataPath, filename),
				Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGP4DwABAQEAsTj2FAAAAABJRU5ErkJggg=="));
		});
	}

	public delegate void AndroidJavaRunnable();

	/// <summary>Android is not rebuilt: each call is logged, and a runnable handed to a call runs at once.</summary>
	public class AndroidJavaObject
	{
		readonly string className;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }
		public override string ToString() => className;

		public void Call(string methodName, params object[] args) => Call<object>(methodName, args);

		public T Call<T>(string methodName, params object[] args)
		{
			Debug.Log("Android: " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
			foreach (AndroidJavaRunnable runnable in args.OfType<AndroidJavaRunnable>()) runnable();
			return Result<T>(methodName);
		}

		public T CallStatic<T>(string methodName, params object[] args) => Call<T>(methodName, args);
		public T GetStatic<T>(string fieldName) => Result<T>(fieldName);

		T Result<T>(string name) => typeof(T) == typeof(string) ? (T)(object)name
			: typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + name) : default;
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

namespace UnityEngine.UI
{
	public class Text : Component { public string text; }

	public class Image : Component { public Sprite sprite; }

	public class Button : Component
	{
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public class ButtonClickedEvent
		{
			Action listeners;
			public void AddListener(Action call) => listeners += call;
			public void Invoke() => listeners?.Invoke();
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>Destroys every object but the HideAndDontSave ones, then builds the scene the host registered.</summary>
		public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex);
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
	}
}
