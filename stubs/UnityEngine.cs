// Stand-in for the Unity engine, not Unity itself: only what the scripts call, each doing what Unity does with it.
// Engine.Frame is the host's part, the frame that Unity's player loop runs on a device.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public String name;

		public static void DontDestroyOnLoad(Object target)
		{
			// There are no scene loads here: every object stays.
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
	}

	public class MonoBehaviour : Component
	{
		public void StartCoroutine(IEnumerator routine)
		{
			Engine.Resume(routine);
		}
	}

	public class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		public readonly Transform transform = new Transform();

		public GameObject()
		{
			transform.gameObject = this;
			all.Add(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			// Awake runs at once, as in Unity, but nothing here ever calls Start, which Unity
			// calls before a component's first Update.
			Engine.Call(component, "Awake");
			return component;
		}

		public static GameObject Find(String name)
		{
			return all.FirstOrDefault(g => g.name == name);
		}

		public void SendMessage(String methodName, object value)
		{
			foreach (Component component in components.ToArray())
			{
				// A method that no component has is skipped without a word, unlike Unity, which by
				// default logs an error when no receiver takes the message.
				Engine.Call(component, methodName, value);
			}
		}
	}

	public class Transform : Component, IEnumerable
	{
		readonly List<Transform> children = new List<Transform>();

		public void SetParent(Transform parent)
		{
			// The transform is added to the new parent but never taken from an old one, unlike
			// Unity, where SetParent moves it.
			parent.children.Add(this);
		}

		public IEnumerator GetEnumerator()
		{
			return children.GetEnumerator();
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in memory for the process, unlike Unity, which keeps PlayerPrefs on
		/// disk between runs.
		/// </summary>
		static readonly Dictionary<String, int> ints = new Dictionary<String, int>();

		public static int GetInt(String key, int defaultValue = 0)
		{
			return ints.TryGetValue(key, out int value) ? value : defaultValue;
		}

		public static void SetInt(String key, int value)
		{
			ints[key] = value;
		}
	}

	public static class Time
	{
		public static float realtimeSinceStartup { get; internal set; }
	}

	public enum TouchPhase
	{
		Began,
	}

	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	public static class Input
	{
		internal static Touch[] touches = new Touch[0];

		public static int touchCount
		{
			get { return touches.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	// What a call into Java reaches: the stand-in class in stubs/ whose full name is the Java class name.
	public class AndroidJavaObject : IDisposable
	{
		protected Type type;
		readonly object instance;

		internal AndroidJavaObject(object instance)
		{
			this.instance = instance;
			type = instance?.GetType();
		}

		public T Call<T>(String methodName, params object[] args)
		{
			return Invoke<T>(instance, methodName, args);
		}

		protected T Invoke<T>(object target, String methodName, object[] args)
		{
			object[] values = args.Select(a => a is AndroidJavaObject j ? j.instance : a).ToArray();
			object result = type.GetMethods().First(m => m.Name == methodName && m.GetParameters().Length == args.Length).Invoke(target, values);
			return Wrap<T>(result);
		}

		protected static T Wrap<T>(object value)
		{
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(value) : (T)value;
		}

		/// <summary>
		/// Does nothing, unlike Unity, which frees the Java reference.
		/// </summary>
		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(String className) : base(null)
		{
			type = typeof(AndroidJavaClass).Assembly.GetType(className, true);
		}

		public void CallStatic(String methodName, params object[] args)
		{
			Invoke<object>(null, methodName, args);
		}

		public T CallStatic<T>(String methodName, params object[] args)
		{
			return Invoke<T>(null, methodName, args);
		}

		public T GetStatic<T>(String fieldName)
		{
			return Wrap<T>(type.GetField(fieldName).GetValue(null));
		}
	}

	// The host: Unity's player loop, driven by whoever plays the game (the example or a test).
	public static class Engine
	{
		static readonly List<Action> messages = new List<Action>();
		static readonly List<KeyValuePair<IEnumerator, float>> waiting = new List<KeyValuePair<IEnumerator, float>>();

		// One frame: time goes on, Input reports the touches, queued messages arrive, Update runs, then due coroutines resume.
		public static void Frame(float seconds, params Touch[] touches)
		{
			Time.realtimeSinceStartup += seconds;
			Input.touches = touches;
			Action[] due = messages.ToArray();
			messages.Clear();
			foreach (Action message in due)
			{
				message();
			}
			foreach (Component component in GameObject.all.SelectMany(g => g.components).ToArray())
			{
				Call(component, "Update");
			}
			foreach (KeyValuePair<IEnumerator, float> routine in waiting.ToArray())
			{
				if (Time.realtimeSinceStartup >= routine.Value)
				{
					waiting.Remove(routine);
					Resume(routine.Key);
				}
			}
		}

		// What UnitySendMessage from Java reaches: the call is made in the next frame.
		public static void SendMessage(String gameObjectName, String methodName, String value)
		{
			messages.Add(() => GameObject.Find(gameObjectName).SendMessage(methodName, value));
		}

		internal static void Resume(IEnumerator routine)
		{
			if (routine.MoveNext())
			{
				float wait = routine.Current is WaitForSeconds w ? w.seconds : 0;
				waiting.Add(new KeyValuePair<IEnumerator, float>(routine, Time.realtimeSinceStartup + wait));
			}
		}

		internal static void Call(object target, String methodName, params object[] args)
		{
			target.GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
				.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length)?.Invoke(target, args);
		}
	}
}
