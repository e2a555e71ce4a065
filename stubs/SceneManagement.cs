// Stand-in for Unity's scene manager (the engine does not run here): the host registers a builder
// for each scene name; LoadScene runs it at the start of the next frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public string name;
		public bool isLoaded;
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone = true;
	}

	public static class SceneManager
	{
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly List<Tuple<string, LoadSceneMode>> loads = new List<Tuple<string, LoadSceneMode>>();

		/// <summary>Stand-in only: what the scene file would hold, built in code by the host.</summary>
		public static void RegisterScene(string name, Action build) { builders[name] = build; }

		public static int sceneCount { get { return Engine.scenes.Count; } }

		public static Scene GetActiveScene()
		{
			return Engine.scenes.Count == 0 ? new Scene() : new Scene { name = Engine.scenes[0].name, isLoaded = true };
		}

		public static void LoadScene(string name) { LoadScene(name, LoadSceneMode.Single); }

		public static void LoadScene(string name, LoadSceneMode mode)
		{
			if (!builders.ContainsKey(name))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			loads.Add(Tuple.Create(name, mode));
		}

		public static AsyncOperation UnloadSceneAsync(string name)
		{
			SceneData s = Engine.scenes.FirstOrDefault(x => x.name == name);
			if (s != null) Engine.UnloadScene(s);
			return new AsyncOperation();
		}

		internal static void ResetLoads() { loads.Clear(); }

		internal static void ProcessLoads()
		{
			while (loads.Count > 0)
			{
				var load = loads[0];
				loads.RemoveAt(0);
				if (load.Item2 == LoadSceneMode.Single)
				{
					foreach (SceneData old in Engine.scenes.ToList()) Engine.UnloadScene(old);
				}
				SceneData scene = Engine.NewScene(load.Item1);
				Engine.building = scene;
				try
				{
					builders[load.Item1]();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
				finally
				{
					Engine.building = null;
				}
				Engine.ActivateScene(scene);
			}
		}
	}
}
