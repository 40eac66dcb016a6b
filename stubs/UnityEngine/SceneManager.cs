// Stand-in for Unity's UnityEngine.SceneManagement (the engine does not run here): loading a scene
// drops the current scene's objects (not the DontDestroyOnLoad ones), builds the next one from the
// host's Engine.Scenes table, wakes it and raises sceneLoaded.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine.SceneManagement
{
    public struct Scene : IEquatable<Scene>
    {
        readonly string m_name;

        internal Scene(string name)
        {
            m_name = name ?? "";
        }

        public string name => m_name ?? "";
        public string path => "Assets/Scenes/" + name + ".unity";
        public bool isLoaded => IsValid();
        public int buildIndex => IsValid() ? new List<string>(Engine.Scenes.Keys).IndexOf(name) : -1;

        public bool IsValid() => !string.IsNullOrEmpty(m_name);

        public GameObject[] GetRootGameObjects()
        {
            var list = new List<GameObject>();
            foreach (GameObject go in Engine.RootObjects())
                if (go.sceneName == name)
                    list.Add(go);
            return list.ToArray();
        }

        public int rootCount => GetRootGameObjects().Length;

        public static bool operator ==(Scene a, Scene b) => a.name == b.name;
        public static bool operator !=(Scene a, Scene b) => a.name != b.name;
        public bool Equals(Scene other) => name == other.name;
        public override bool Equals(object obj) => obj is Scene s && Equals(s);
        public override int GetHashCode() => name.GetHashCode();
    }

    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static int sceneCount => 1;
        public static int sceneCountInBuildSettings => Engine.Scenes.Count;

        public static Scene GetActiveScene() => new Scene(Engine.activeScene);

        public static Scene GetSceneByName(string name) => name == Engine.activeScene ? new Scene(name) : default;

        // The load happens at the end of the current frame, as in Unity.
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;

        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadScene(sceneName);

        public static void LoadScene(int sceneBuildIndex) => LoadScene(new List<string>(Engine.Scenes.Keys)[sceneBuildIndex]);

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            return new AsyncOperation();
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName);

        internal static void ClearEvents()
        {
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }

        internal static void RaiseLoaded(Scene old, Scene scene)
        {
            try
            {
                sceneUnloaded?.Invoke(old);
                activeSceneChanged?.Invoke(old, scene);
                sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
            }
            catch (Exception ex)
            {
                Engine.LogException(ex);
            }
        }
    }
}

namespace UnityEngine
{
    public static partial class Engine
    {
        // Like SceneManager.LoadScene, at once, for the first scene.
        public static void LoadFirstScene(string name)
        {
            pendingScene = name;
            DoLoadScene();
        }

        internal static void DoLoadScene()
        {
            string name = pendingScene;
            pendingScene = null;
            if (!Scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            Scene old = new Scene(activeScene);
            FlushDestroyQueue();
            foreach (GameObject root in RootObjects())
                if (root.sceneName != DontDestroyScene)
                    DestroyNow(root);
            StopScheduledFor(go => go.sceneName != DontDestroyScene);

            activeScene = name;
            var before = new HashSet<GameObject>(objects);
            deferAwake++;
            try
            {
                try
                {
                    build();
                }
                catch (Exception ex)
                {
                    LogException(ex);
                }
                foreach (GameObject go in objects.ToArray())
                    if (!before.Contains(go) && !go.destroyed)
                        FillObjectAtLoad(go);
            }
            finally
            {
                deferAwake--;
            }
            foreach (GameObject go in objects.ToArray())
            {
                if (before.Contains(go) || go.destroyed || !go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components.ToArray())
                    if (c is Behaviour b)
                        Activate(b);
            }
            Time.LevelLoaded();
            SceneManager.RaiseLoaded(old, new Scene(name));
        }

        static void FillObjectAtLoad(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c.GetType().Assembly != engineAssembly)
                    FillFields(c, go, 0, 0, true);
        }

        // Nothing scheduled for objects of the dropped scene survives it.
        static void StopScheduledFor(Predicate<GameObject> dropped)
        {
            destroyQueue.RemoveAll(o => Object.IsNull(o));
            delayedDestroy.RemoveAll(p => Object.IsNull(p.Key));
        }
    }
}
