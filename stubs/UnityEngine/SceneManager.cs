// Stand-in for Unity's UnityEngine.SceneManagement (the engine does not run here): loading a scene
// drops the current scene's objects (not the DontDestroyOnLoad ones), builds the next one from the
// host's Engine.Scenes table, wakes it and raises sceneLoaded.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only the name is kept; Unity's Scene also carries buildIndex, path, isLoaded and the scene's
    /// root objects.
    /// </summary>
    public struct Scene
    {
        readonly string m_name;

        internal Scene(string name)
        {
            m_name = name ?? "";
        }

        public string name => m_name ?? "";
    }

    public enum LoadSceneMode
    {
        /// <summary>
        /// Single is the only mode here; Unity also has Additive, which loads a scene beside the
        /// current one.
        /// </summary>
        Single
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene(Engine.activeScene);

        // The load happens at the end of the current frame, as in Unity.
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;

        internal static void ClearEvents()
        {
            sceneLoaded = null;
        }

        internal static void RaiseLoaded(Scene scene)
        {
            try
            {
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
            FlushDestroyQueue();
            foreach (GameObject root in RootObjects())
                if (root.sceneName != DontDestroyScene)
                    DestroyNow(root);
            destroyQueue.RemoveAll(o => Object.IsNull(o));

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
                        FillObject(go, 0);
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
            SceneManager.RaiseLoaded(new Scene(name));
        }
    }
}
