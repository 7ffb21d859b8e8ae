// Stand-in for the Unity engine's player loop. Host plays the engine's part: it runs frames on
// host-driven time, builds scenes by name, gives prefabs to Resources.Load and feeds Input.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<KeyValuePair<float, Object>> pendingDestroys = new List<KeyValuePair<float, Object>>();
		internal static string levelToLoad;
		internal static bool inFrame;
		internal static int frame;

		/// <summary>Seconds of real time one frame takes; scaled by Time.timeScale for game time.</summary>
		public static float step = 1f / 30f;

		/// <summary>Scene builders in build order: Application.LoadLevel(name or index) runs the builder.</summary>
		public static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();

		/// <summary>Objects that Resources.Load finds by path before it looks at the data files.</summary>
		public static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();

		/// <summary>Labels of GUI buttons that answer true when drawn in the next frame.</summary>
		public static readonly HashSet<string> pressedButtons = new HashSet<string>();

		/// <summary>Values that the GUILayout sliders drawn in the next frame answer, by their order.</summary>
		public static readonly Dictionary<int, float> sliderDrags = new Dictionary<int, float>();

		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static RuntimePlatform platform = RuntimePlatform.Android;

		public static void AddScene(string name, Action builder)
		{
			scenes.Add(new KeyValuePair<string, Action>(name, builder));
		}

		/// <summary>Runs one frame: time, input, Start, Update, invokes and coroutines, animations,
		/// LateUpdate, OnGUI, end-of-frame coroutines, then destroys and a pending level load.</summary>
		public static void Frame()
		{
			inFrame = true;
			frame++;
			Time.unscaledDeltaTime = step;
			Time.deltaTime = step * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += step;
			Input.BeginFrame();
			foreach(var p in pendingDestroys.Where(p => p.Key <= Time.time).ToList())
			{
				pendingDestroys.Remove(p);
				Object.Destroy(p.Value);
			}
			Physics.Step();
			Call("FixedUpdate");
			ForEach<MonoBehaviour>(RunStart);
			Call("Update");
			// Invokes fire on inactive objects too, as in the engine.
			foreach(MonoBehaviour b in objects.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
				if(b.awoken && !b.destroyed)
					b.RunInvokes();
			ForEach<MonoBehaviour>(b => b.RunCoroutines(false), true);
			ForEach<Animation>(a => a.Advance(Time.deltaTime));
			Call("LateUpdate");
			GUI.shown.Clear();
			GUILayout.sliders = 0;
			Call("OnGUI");
			pressedButtons.Clear();
			sliderDrags.Clear();
			ForEach<MonoBehaviour>(b => b.RunCoroutines(true), true);
			EndOfFrame();
			inFrame = false;
		}

		/// <summary>Runs frames until the given span of real time has passed.</summary>
		public static void Run(float seconds)
		{
			int frames = Mathf.CeilToInt(seconds / step - 0.0001f);
			for(int i = 0; i < frames; i++)
				Frame();
		}

		/// <summary>Presses the mouse (or a finger) at a screen point; it is seen as down in the next frame.</summary>
		public static void MouseDown(Vector2 position, int button = 0)
		{
			Input.Queue(position, button, true);
		}

		public static void MouseUp(Vector2 position, int button = 0)
		{
			Input.Queue(position, button, false);
		}

		public static void Click(Vector2 position)
		{
			MouseDown(position);
			Frame();
			MouseUp(position);
			Frame();
		}

		/// <summary>Turns the scroll wheel; Input.GetAxis("Mouse ScrollWheel") gives the amount in the next frame.</summary>
		public static void Scroll(float delta)
		{
			Input.scrollQueued += delta;
		}

		public static void KeyDown(KeyCode key)
		{
			Input.keysQueued.Add(key);
		}

		/// <summary>Destroys every object and clears time, input, scenes and resources, for tests.</summary>
		public static void Reset()
		{
			// The old world is destroyed as a scene change destroys it (OnDisable, OnDestroy), so that
			// what it subscribed to static events is given back.
			foreach(GameObject go in objects.Where(g => g.transform.parent == null).ToList())
				go.DestroyNow();
			objects.Clear();
			Physics.touching.Clear();
			destroyQueue.Clear();
			pendingDestroys.Clear();
			scenes.Clear();
			resources.Clear();
			pressedButtons.Clear();
			sliderDrags.Clear();
			levelToLoad = null;
			inFrame = false;
			Time.Reset();
			Input.Reset();
			Random.InitState(0);
			Application.loadedLevel = 0;
			Application.loadedLevelName = string.Empty;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			platform = RuntimePlatform.Android;
			Screen.width = 1280;
			Screen.height = 720;
			PlayerPrefs.Reload();
			BillingActivity.Reset();
		}

		static void RunStart(MonoBehaviour b)
		{
			if(b.started)
				return;
			b.started = true;
			Lifecycle.Message(b, "Start");
		}

		static void Call(string message)
		{
			ForEach<MonoBehaviour>(b =>
			{
				var m = Messages.Find(b.GetType(), message);
				if(m == null)
					return;
				RunStart(b);
				if(b.enabled && b.gameObject.activeInHierarchy && !b.destroyed)
					Messages.Call(b, m, null);
			});
		}

		static void ForEach<T>(Action<T> act, bool evenDisabled = false) where T : Component
		{
			foreach(GameObject go in objects.ToList())
			{
				if(!go.activeInHierarchy)
					continue;
				foreach(Component c in go.components.ToList())
				{
					T t = c as T;
					if(t == null || t.destroyed || !t.awoken || !go.activeInHierarchy)
						continue;
					if(!evenDisabled && t is Behaviour && !((Behaviour)(Component)t).enabled)
						continue;
					act(t);
				}
			}
		}

		static void EndOfFrame()
		{
			while(destroyQueue.Count > 0)
			{
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				o.DestroyNow();
			}
			if(levelToLoad != null)
			{
				string level = levelToLoad;
				levelToLoad = null;
				LoadNow(level);
			}
		}

		internal static void LoadLevel(string name)
		{
			if(!scenes.Any(s => s.Key == name))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if(inFrame)
				levelToLoad = name;
			else
				LoadNow(name);
		}

		static void LoadNow(string name)
		{
			foreach(GameObject go in objects.ToList())
				if(go.transform.parent == null && !go.keepOnLoad)
					go.DestroyNow();
			int index = scenes.FindIndex(s => s.Key == name);
			Application.loadedLevel = index;
			Application.loadedLevelName = name;
			List<GameObject> kept = objects.ToList();
			scenes[index].Value();
			foreach(GameObject go in kept)
				if(go.activeInHierarchy)
					Messages.Send(go, "OnLevelWasLoaded", index, true);
		}
	}

	public static class Time
	{
		public static float time;
		public static float deltaTime;
		public static float unscaledDeltaTime;
		public static float realtimeSinceStartup;
		public static float timeScale = 1f;

		internal static void Reset()
		{
			time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
			timeScale = 1f;
		}
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, OSXDashboardPlayer, WindowsWebPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, FlashPlayer, WP8Player }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum ThreadPriority { Low, BelowNormal, Normal }

	public enum SystemLanguage { Chinese, English }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone;
		public float progress;
	}

	public static class Application
	{
		public static int loadedLevel;
		public static string loadedLevelName = string.Empty;
		public static ThreadPriority backgroundLoadingPriority = ThreadPriority.Normal;
		public static int targetFrameRate = -1;
		public static bool isEditor;
		public static bool isPlaying = true;
		public static bool isWebPlayer;
		public static SystemLanguage systemLanguage = SystemLanguage.Chinese;
		public static string openedURL;
		public static bool quit;

		// No store verifies this build here.
		public static bool genuineCheckAvailable
		{
			get { return false; }
		}

		public static bool genuine
		{
			get { return false; }
		}

		public static RuntimePlatform platform
		{
			get { return Host.platform; }
		}

		public static NetworkReachability internetReachability
		{
			get { return Host.internetReachability; }
		}

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_PERSISTENT_PATH");
				if(string.IsNullOrEmpty(path))
					path = System.IO.Path.Combine(Environment.CurrentDirectory, "persistent");
				System.IO.Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void LoadLevel(string name)
		{
			Host.LoadLevel(name);
		}

		public static void LoadLevel(int index)
		{
			if(index >= 0 && index < Host.scenes.Count)
				Host.LoadLevel(Host.scenes[index].Key);
			else
				Debug.LogError("Level index " + index + " couldn't be loaded.");
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			LoadLevel(name);
			return new AsyncOperation { isDone = true, progress = 1f };
		}

		public static AsyncOperation LoadLevelAsync(int index)
		{
			LoadLevel(index);
			return new AsyncOperation { isDone = true, progress = 1f };
		}

		public static void OpenURL(string url)
		{
			openedURL = url;
			Debug.Log("OpenURL " + url);
		}

		public static void Quit()
		{
			quit = true;
			PlayerPrefs.Save();
		}
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}

	public static class SystemInfo
	{
		public static string deviceModel = "HostDevice";
		public static string deviceUniqueIdentifier = "host-device-0001";
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void Log(object message, Object context)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + message);
		}

		public static void LogWarning(object message, Object context)
		{
			LogWarning(message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}
	}
}
