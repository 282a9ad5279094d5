// Stands in for the Unity engine, which is not rebuilt: its player loop (Engine, which a host
// steps frame by frame), clocks, application, settings and the small services the game calls.
// Nothing renders and no scene files are loaded.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> sceneObjects = new List<GameObject>();
		internal static List<KeyValuePair<MonoBehaviour, IEnumerator>> coroutines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();

		// One frame of dt real seconds: the clocks, gravity, Update on active behaviours, then coroutines.
		public static void step(float dt)
		{
			Time.realtimeSinceStartup += dt;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			Physics.simulate(Time.deltaTime);
			foreach (GameObject g in sceneObjects.ToArray())
			{
				foreach (Component c in g.components.ToArray())
				{
					if (g.activeInHierarchy && c is MonoBehaviour b && b.enabled && b.awoken) invoke(b, "Update", null);
				}
			}
			foreach (KeyValuePair<MonoBehaviour, IEnumerator> co in coroutines.ToArray())
			{
				if (co.Key == null || !co.Key.gameObject.activeInHierarchy || !co.Value.MoveNext()) coroutines.Remove(co);
			}
		}

		// Sends an engine message (OnApplicationPause, OnApplicationQuit) to every active object.
		public static void broadcast(string methodName, params object[] args)
		{
			foreach (GameObject g in sceneObjects.ToArray())
			{
				if (g.activeInHierarchy) g.sendMessage(methodName, args, SendMessageOptions.DontRequireReceiver);
			}
		}

		// Destroys the scene and clears the clocks, settings, prefs and registered resources.
		public static void reset()
		{
			foreach (GameObject g in sceneObjects.ToArray()) Object.Destroy(g);
			coroutines.Clear();
			Time.time = Time.realtimeSinceStartup = Time.deltaTime = 0;
			Time.timeScale = 1;
			Time.fixedDeltaTime = 0.02f;
			Application.isEditor = false;
			Application.platform = RuntimePlatform.LinuxPlayer;
			Application.loadedLevelName = null;
			PlayerPrefs.DeleteAll();
			Resources.registry.Clear();
		}

		internal static bool invoke(object target, string methodName, object[] args)
		{
			for (System.Type t = target.GetType(); t != null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == methodName && m.GetParameters().Length == (args == null ? 0 : args.Length))
					{
						m.Invoke(target, args);
						return true;
					}
				}
			}
			return false;
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
	}

	public enum RuntimePlatform
	{
		OSXPlayer,
		WindowsPlayer,
		IPhonePlayer,
		Android,
		LinuxPlayer,
	}

	public class AsyncOperation
	{
		public bool isDone;
		public float progress;
	}

	public static class Application
	{
		// Set by the host that plays the engine's part.
		public static bool isEditor;
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static string loadedLevelName;

		// Scenes are not rebuilt: loading records the level's name.
		[System.Obsolete("Use SceneManager.LoadScene")]
		public static void LoadLevel(string name)
		{
			loadedLevelName = name;
		}
		[System.Obsolete("Use SceneManager.LoadSceneAsync")]
		public static AsyncOperation LoadLevelAsync(string name)
		{
			loadedLevelName = name;
			return new AsyncOperation { isDone = true, progress = 1 };
		}
	}

	public static class Screen
	{
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class SystemInfo
	{
		public static int systemMemorySize = (int)(System.GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
		public static string graphicsDeviceName = "Null Device";
	}

	public static class QualitySettings
	{
		public static float shadowDistance;
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver,
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			System.Console.WriteLine(message);
		}
		// Nothing renders, so a debug ray is not drawn.
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
	}

	// Keeps values in memory for the run.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values = new Dictionary<string, object>();

		public static float GetFloat(string key, float defaultValue) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static string GetString(string key, string defaultValue) { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static void DeleteAll() { values.Clear(); }
	}

	public static class Resources
	{
		internal static Dictionary<string, Object> registry = new Dictionary<string, Object>();

		// What the engine would find under a Resources folder; a GameObject leaves the scene as an asset.
		public static void register(string path, Object asset)
		{
			if (asset is GameObject g) removeFromScene(g);
			registry[path] = asset;
		}
		static void removeFromScene(GameObject g)
		{
			Engine.sceneObjects.Remove(g);
			foreach (Transform child in g.transform.children) removeFromScene(child.gameObject);
		}

		public static Object Load(string path)
		{
			return registry.TryGetValue(path, out Object asset) ? asset : null;
		}
	}
}
