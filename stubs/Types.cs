// Stand-in for the rest of the Unity engine that the game scripts use (UnityEngine): maths types,
// Random, Debug, Camera, Screen, Resources, PlayerPrefs, Application and the Android bridge, plus
// plain audio, sprite and animation components that keep state and draw or sound nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			return a + (b - a) * t;
		}
	}

	/// <summary>
	/// Keeps only the Euler angles it was made from; no rotation maths.
	/// </summary>
	public struct Quaternion
	{
		public Vector3 eulerAngles;
		public static Quaternion identity { get { return new Quaternion(); } }
		public static Quaternion Euler(float x, float y, float z) { return new Quaternion { eulerAngles = new Vector3(x, y, z) }; }
	}

	public static class Mathf
	{
		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int i) { return Math.Abs(i); }
		public static float Min(params float[] values) { return values.Min(); }
		public static float Clamp01(float f) { return Math.Max(0f, Math.Min(1f, f)); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
	}

	public static class Random
	{
		static System.Random generator = new System.Random();
		public static void InitState(int seed) { generator = new System.Random(seed); }
		/// <summary>
		/// The upper bound is left out.
		/// </summary>
		public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }
	}

	/// <summary>
	/// Writes to the player log beside the saved settings, as a player build does.
	/// </summary>
	public static class Debug
	{
		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		static void Write(string kind, object message)
		{
			File.AppendAllText(Path.Combine(Path.GetDirectoryName(PlayerPrefs.path), "Player.log"), kind + message + Environment.NewLine);
		}
	}

	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	public class Camera
	{
		public static Camera main { get; } = new Camera();
		public float orthographicSize = 5;
	}

	public static class Screen
	{
		public static int width = 1080;
		public static int height = 1920;
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }
		public TextAsset(string text) { this.text = text; }
	}

	public static class Resources
	{
		/// <summary>
		/// Reads Resources/name.txt beside the built program; null when there is none.
		/// </summary>
		public static T Load<T>(string path) where T : Object
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) as T : null;
		}
	}

	/// <summary>
	/// Keeps its values in a file (one key, tab and value a line), written at every change.
	/// </summary>
	public static class PlayerPrefs
	{
		static string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		static Dictionary<string, string> values;

		public static string path
		{
			get { return file; }
			set { file = value; values = null; }
		}

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (File.Exists(file))
					{
						foreach (string line in File.ReadAllLines(file))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
						}
					}
				}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value.ToString();
			Save();
		}

		static void Save()
		{
			File.WriteAllLines(file, Values.Select(p => p.Key + "\t" + p.Value));
		}
	}

	public enum RuntimePlatform { LinuxPlayer, WindowsPlayer, OSXPlayer, Android, IPhonePlayer }

	public static class Application
	{
		/// <summary>
		/// Set by the host; a desktop player unless told otherwise.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;

		/// <summary>
		/// Every address opened, in order, for the host to read.
		/// </summary>
		public static readonly List<string> openedURLs = new List<string>();

		/// <summary>
		/// The host's browser: prints the address.
		/// </summary>
		public static void OpenURL(string url)
		{
			openedURLs.Add(url);
			Console.WriteLine("Opening " + url);
		}
	}

	/// <summary>
	/// The Android device seen through Unity's Java bridge: an activity whose package manager lists
	/// the packages in installedPackages. Off Android it throws, as Unity does.
	/// </summary>
	public class AndroidJavaObject : IDisposable
	{
		public static readonly List<string> installedPackages = new List<string>();
		readonly object value;

		internal AndroidJavaObject(object value) { this.value = value; }

		public AndroidJavaObject(string className)
		{
			if (Application.platform != RuntimePlatform.Android)
			{
				throw new Exception("AndroidJavaObject is only supported on Android: " + className);
			}
			value = className;
		}

		public T GetStatic<T>(string fieldName) { return (T)(object)new AndroidJavaObject(fieldName); }

		public T Get<T>(string fieldName) { return (T)value; }

		public T Call<T>(string methodName, params object[] args)
		{
			switch (methodName)
			{
				case "getInstalledPackages": return (T)(object)new AndroidJavaObject(installedPackages.ToList());
				case "size": return (T)(object)((List<string>)value).Count;
				case "get": return (T)(object)new AndroidJavaObject(((List<string>)value)[(int)args[0]]);
				default: return (T)(object)new AndroidJavaObject(methodName);
			}
		}

		/// <summary>Holds no Java reference, so there is nothing to release.</summary>
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
	}

	public class Material : Object
	{
		public Material(string name) { this.name = name; }
	}

	public class AudioClip : Object
	{
		public float length = 0.5f;
		public AudioClip(string name) { this.name = name; }
	}

	/// <summary>
	/// Plays nothing: it is playing from Play until Stop, or until a clip that doesn't loop ends.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool playOnAwake;
		public float volume = 1f;
		bool playing;
		float startedAt;

		public bool isPlaying
		{
			get { return playing && (loop || clip == null || Time.realtimeSinceStartup < startedAt + clip.length); }
		}

		public void Play()
		{
			playing = true;
			startedAt = Time.realtimeSinceStartup;
		}

		public void Stop() { playing = false; }
	}

	public class SpriteRenderer : Behaviour
	{
		public Sprite sprite;
	}

	public class TextMesh : Component
	{
		public string text;
	}

	/// <summary>
	/// Remembers the state it was told to play.
	/// </summary>
	public class Animator : Behaviour
	{
		public string currentState;
		public void Play(string stateName) { currentState = stateName; }
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() { foreach (UnityAction call in listeners.ToList()) call(); }
		internal UnityEvent Copy()
		{
			UnityEvent copy = new UnityEvent();
			copy.listeners.AddRange(listeners);
			return copy;
		}
	}
}

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Unity IAP is not part of this stand-in: LevelScore only names the namespace.
	/// </summary>
	public static class PurchasingNotAvailable { }
}
