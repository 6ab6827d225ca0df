// Stands in for the Unity engine: scenes. A scene here is a name; LoadScene makes it active at once.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    [Serializable]
    public struct Scene : IEquatable<Scene>
    {
        internal int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }
        public int handle { get { return m_Handle; } }
        public string name { get { return SceneManager.NameOf(m_Handle); } }
        /// <summary>
        /// The path is built from the name under a fixed Assets/Scenes folder, where Unity gives
        /// the scene's own asset path.
        /// </summary>
        public string path { get { return name == null ? "" : "Assets/Scenes/" + name + ".unity"; } }
        public int buildIndex { get { return SceneManager.BuildIndexOf(name); } }
        /// <summary>
        /// Any nonzero handle counts as loaded even after unloading, where Unity then reports
        /// false.
        /// </summary>
        public bool isLoaded { get { return m_Handle != 0; } }
        public bool isDirty { get { return false; } }
        public int rootCount { get { return GetRootGameObjects().Length; } }
        public bool IsValid() { return m_Handle != 0; }
        public GameObject[] GetRootGameObjects()
        {
            var l = new List<GameObject>();
            foreach (var go in GameObject.s_All) if (go.transform.m_Parent == null && go.m_Scene.m_Handle == m_Handle) l.Add(go);
            return l.ToArray();
        }
        public void GetRootGameObjects(List<GameObject> rootGameObjects) { rootGameObjects.Clear(); rootGameObjects.AddRange(GetRootGameObjects()); }
        public static bool operator ==(Scene lhs, Scene rhs) { return lhs.m_Handle == rhs.m_Handle; }
        public static bool operator !=(Scene lhs, Scene rhs) { return lhs.m_Handle != rhs.m_Handle; }
        public bool Equals(Scene other) { return m_Handle == other.m_Handle; }
        public override bool Equals(object other) { return other is Scene s && Equals(s); }
        public override int GetHashCode() { return m_Handle; }
    }

    public static class SceneManager
    {
        static readonly List<string> s_Names = new List<string> { null, "DontDestroyOnLoad" };
        static int s_Active;
        static readonly List<int> s_Loaded = new List<int>();

        static SceneManager() { EngineHost.OnReset(() => { s_Active = 0; s_Loaded.Clear(); }); }

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        internal static Scene DontDestroyScene { get { return new Scene(1); } }
        internal static string NameOf(int handle) { return handle > 0 && handle < s_Names.Count ? s_Names[handle] : null; }
        /// <summary>
        /// Every name ever registered gets an index, so scenes made by CreateScene also get a build
        /// index, where Unity gives -1 for scenes outside the build settings.
        /// </summary>
        internal static int BuildIndexOf(string name) { int i = s_Names.IndexOf(name); return i < 2 ? -1 : i - 2; }
        static int HandleOf(string name)
        {
            int i = s_Names.IndexOf(name);
            if (i < 0) { s_Names.Add(name); i = s_Names.Count - 1; }
            return i;
        }

        public static int sceneCount { get { return s_Loaded.Count; } }
        public static int sceneCountInBuildSettings { get { return s_Names.Count - 2; } }
        public static Scene GetActiveScene() { return new Scene(s_Active); }
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.IsValid()) return false;
            var old = GetActiveScene();
            s_Active = scene.m_Handle;
            activeSceneChanged?.Invoke(old, scene);
            return true;
        }
        public static Scene GetSceneAt(int index) { return new Scene(s_Loaded[index]); }
        public static Scene GetSceneByName(string name) { int i = s_Names.IndexOf(name); return new Scene(i > 1 && s_Loaded.Contains(i) ? i : 0); }
        public static Scene GetSceneByBuildIndex(int buildIndex) { return new Scene(buildIndex + 2 < s_Names.Count && s_Loaded.Contains(buildIndex + 2) ? buildIndex + 2 : 0); }
        public static Scene CreateScene(string sceneName) { int h = HandleOf(sceneName); if (!s_Loaded.Contains(h)) s_Loaded.Add(h); return new Scene(h); }

        public static void LoadScene(int sceneBuildIndex) { LoadScene(NameOf(sceneBuildIndex + 2) ?? ("Scene" + sceneBuildIndex), LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadScene(NameOf(sceneBuildIndex + 2) ?? ("Scene" + sceneBuildIndex), mode); }
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            // Any name is loaded, and at once; Unity loads on a later frame and gives an error for
            // a scene not in the build settings.
            int h = HandleOf(sceneName);
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in GameObject.s_All.ToArray())
                    if (go.transform.m_Parent == null && go.m_Scene.m_Handle != 1) Object.DestroyImmediate(go);
                foreach (var old in s_Loaded.ToArray())
                {
                    s_Loaded.Remove(old);
                    sceneUnloaded?.Invoke(new Scene(old));
                }
            }
            if (!s_Loaded.Contains(h)) s_Loaded.Add(h);
            var scene = new Scene(h);
            if (mode == LoadSceneMode.Single)
            {
                var old = GetActiveScene();
                s_Active = h;
                Time.levelLoadTime = Time.time;
                activeSceneChanged?.Invoke(old, scene);
            }
            sceneLoaded?.Invoke(scene, mode);
        }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(NameOf(sceneBuildIndex + 2) ?? ("Scene" + sceneBuildIndex), LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return LoadSceneAsync(NameOf(sceneBuildIndex + 2) ?? ("Scene" + sceneBuildIndex), mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            LoadScene(sceneName, mode);
            var op = new AsyncOperation();
            op.SetDone();
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (scene.IsValid())
            {
                foreach (var go in scene.GetRootGameObjects()) Object.DestroyImmediate(go);
                // The last loaded scene can be unloaded here, leaving no active scene, where Unity
                // refuses to unload it.
                s_Loaded.Remove(scene.m_Handle);
                if (s_Active == scene.m_Handle) s_Active = s_Loaded.Count > 0 ? s_Loaded[0] : 0;
                sceneUnloaded?.Invoke(scene);
            }
            var op = new AsyncOperation();
            op.SetDone();
            return op;
        }
    }
}
