// Stand-in for the Unity engine's scenes (UnityEngine.SceneManagement): a build list of named scenes,
// each built by the host's code when it loads; async loads and unloads finish on the next frame.
// Not the engine rebuilt.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public class Scene
    {
        internal Scene(string p_name, int p_buildIndex)
        {
            name = p_name;
            buildIndex = p_buildIndex;
        }

        public string name { get; private set; }
        public int buildIndex { get; private set; }
        public bool isLoaded { get { return SceneManager.s_loaded.Contains(this); } }

        public GameObject[] GetRootGameObjects()
        {
            return Host.s_objects.Where(o => o.transform.parent == null && o.m_scene == this).ToArray();
        }
    }

    public static class SceneManager
    {
        internal static List<Scene> s_loaded = new List<Scene>();
        internal static Scene s_active;
        internal static Scene s_building;
        internal static readonly Scene s_dontDestroyOnLoad = new Scene("DontDestroyOnLoad", -1);

        public static Scene GetActiveScene()
        {
            return s_active;
        }

        public static bool SetActiveScene(Scene p_scene)
        {
            // Any scene is accepted and true is returned, while Unity returns false for a scene
            // that is not loaded.
            s_active = p_scene;
            return true;
        }

        public static Scene GetSceneByName(string p_name)
        {
            // A name that is not loaded gives null in this stub, while Unity returns an invalid
            // Scene, since its Scene is a struct.
            return s_loaded.Find(s => s.name == p_name);
        }

        public static Scene CreateScene(string p_name)
        {
            Scene l_scene = new Scene(p_name, -1);
            s_loaded.Add(l_scene);
            return l_scene;
        }

        /// <summary>Moves the source scene's objects into the destination scene and drops the source.</summary>
        public static void MergeScenes(Scene p_source, Scene p_destination)
        {
            foreach (GameObject l_root in p_source.GetRootGameObjects())
                l_root.m_scene = p_destination;
            s_loaded.Remove(p_source);
            if (s_active == p_source)
                s_active = p_destination;
        }

        public static AsyncOperation LoadSceneAsync(string p_sceneName, LoadSceneMode p_mode = LoadSceneMode.Single)
        {
            // An unknown name gives index -1, which throws when the load runs on the next frame,
            // while Unity logs an error and returns null.
            return LoadSceneAsync(Host.s_buildScenes.FindIndex(s => s.Key == p_sceneName), p_mode);
        }

        public static AsyncOperation LoadSceneAsync(int p_buildIndex, LoadSceneMode p_mode = LoadSceneMode.Single)
        {
            return Host.Later(new AsyncOperation(), () => Load(p_buildIndex, p_mode));
        }

        public static AsyncOperation UnloadSceneAsync(string p_sceneName)
        {
            Scene l_scene = GetSceneByName(p_sceneName);
            return Host.Later(new AsyncOperation(), () => Unload(l_scene));
        }

        public static AsyncOperation UnloadSceneAsync(int p_buildIndex)
        {
            Scene l_scene = s_loaded.Find(s => s.buildIndex == p_buildIndex);
            return Host.Later(new AsyncOperation(), () => Unload(l_scene));
        }

        /// <summary>Single mode unloads every loaded scene first; objects kept with DontDestroyOnLoad stay.</summary>
        internal static void Load(int p_buildIndex, LoadSceneMode p_mode)
        {
            if (p_mode == LoadSceneMode.Single)
            {
                foreach (Scene l_loaded in s_loaded.ToArray())
                    Unload(l_loaded);
            }
            Scene l_scene = new Scene(Host.s_buildScenes[p_buildIndex].Key, p_buildIndex);
            s_loaded.Add(l_scene);
            if (s_active == null)
                s_active = l_scene;
            s_building = l_scene;
            try
            {
                Host.s_buildScenes[p_buildIndex].Value();
            }
            finally
            {
                s_building = null;
            }
            foreach (GameObject l_root in l_scene.GetRootGameObjects())
                Host.Activate(l_root);
        }

        internal static void Unload(Scene p_scene)
        {
            if (p_scene == null)
                return;
            foreach (GameObject l_root in p_scene.GetRootGameObjects())
                Host.DestroyNow(l_root);
            s_loaded.Remove(p_scene);
            if (s_active == p_scene)
                s_active = s_loaded.FirstOrDefault();
        }
    }
}
