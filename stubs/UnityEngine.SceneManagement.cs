// Stand-in for Unity's UnityEngine.SceneManagement and UnityEngine.Events: scenes are not files but
// builders that the host registers by name (Engine.Scene); a load takes place at the end of the frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string pending;
        static AsyncOperation operation;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            pending = sceneName;
            return operation = new AsyncOperation();
        }

        /// <summary>Destroys every object not kept, builds the pending scene, then raises sceneLoaded.</summary>
        internal static void Load()
        {
            var name = pending;
            pending = null;
            Engine.destroying.AddRange(Engine.objects.Where(g => g.transform.parent == null && !g.kept));
            Engine.DestroyPending();
            Engine.Build(() =>
            {
                scenes[name]();
                return null;
            });
            operation.isDone = true;
            sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            pending = null;
            sceneLoaded = null;
        }
    }
}
