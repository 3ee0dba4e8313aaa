// Stand-in for Unity's scene management (UnityEngine.SceneManagement). Scenes have no content of
// their own: a load takes effect at the next frame and raises sceneLoaded, in whose handler the host
// builds the scene's objects. Objects made meanwhile belong to that scene; unloading destroys them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	/// <summary>
	/// Scene is a class here, so two Scene values are equal only when they are the same object; in
	/// Unity, Scene is a struct.
	/// </summary>
	public class Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
	}

	public static class SceneManager
	{
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		static string[] buildOrder = new string[0];
		static readonly List<Scene> loaded = new List<Scene>();
		static readonly List<KeyValuePair<string, LoadSceneMode?>> pending = new List<KeyValuePair<string, LoadSceneMode?>>();
		static Scene active = new Scene();
		static Scene building;
		internal static readonly Scene dontDestroyScene = new Scene { name = "DontDestroyOnLoad", buildIndex = -1 };

		/// <summary>
		/// The host's build order, which gives each scene its buildIndex.
		/// </summary>
		public static void SetBuildOrder(params string[] sceneNames) { buildOrder = sceneNames; }

		/// <summary>
		/// The names of the loaded scenes, in load order.
		/// </summary>
		public static string[] LoadedSceneNames { get { return loaded.Select(s => s.name).ToArray(); } }

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

		public static void LoadScene(int sceneBuildIndex) { LoadScene(buildOrder[sceneBuildIndex]); }

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			pending.Add(new KeyValuePair<string, LoadSceneMode?>(sceneName, mode));
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			LoadScene(sceneName);
			return new AsyncOperation();
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			pending.Add(new KeyValuePair<string, LoadSceneMode?>(sceneName, null));
			return new AsyncOperation();
		}

		public static Scene GetActiveScene() { return active; }

		public static Scene GetSceneByName(string name)
		{
			// A name that is not loaded gives a new Scene with no name and buildIndex -1 here; in
			// Unity it gives a Scene whose IsValid() is false.
			return loaded.FirstOrDefault(s => s.name == name) ?? new Scene { buildIndex = -1 };
		}

		internal static Scene SceneForNewObjects() { return building ?? active; }

		internal static void ProcessPending()
		{
			foreach (KeyValuePair<string, LoadSceneMode?> op in pending.ToList())
			{
				pending.Remove(op);
				if (op.Value == null)
				{
					Scene gone = loaded.FirstOrDefault(s => s.name == op.Key);
					if (gone == null) continue;
					DestroyObjectsOf(s => s == gone);
					loaded.Remove(gone);
					if (active == gone) active = loaded.LastOrDefault() ?? new Scene();
					continue;
				}
				Scene scene = new Scene { name = op.Key, buildIndex = System.Array.IndexOf(buildOrder, op.Key) };
				if (op.Value == LoadSceneMode.Single)
				{
					DestroyObjectsOf(s => s != dontDestroyScene);
					loaded.Clear();
					active = scene;
					Time.timeSinceLevelLoad = 0;
				}
				loaded.Add(scene);
				building = scene;
				if (sceneLoaded != null) sceneLoaded(scene, op.Value.Value);
				building = null;
			}
		}

		static void DestroyObjectsOf(System.Func<Scene, bool> which)
		{
			foreach (GameObject go in Engine.objects.ToList())
			{
				if (go.transform.parent == null && which(go.scene)) Engine.DestroyNow(go);
			}
		}

		internal static void Reset()
		{
			sceneLoaded = null;
			buildOrder = new string[0];
			loaded.Clear();
			pending.Clear();
			active = new Scene();
			building = null;
		}
	}
}
