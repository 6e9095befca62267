// Stand-in for UnityEngine.SceneManagement: the active scene's root objects and loading a scene by name,
// whose root objects the host registers beforehand (objects kept with DontDestroyOnLoad stay).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }

        public GameObject[] GetRootGameObjects()
        {
            return GameObject.AllObjects.FindAll(go => go.transform.parent == null).ToArray();
        }
    }

    public class SceneManager
    {
        private static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        private static string s_ActiveScene = "";

        // The host: what builds the root objects of a scene of that name
        public static void RegisterScene(string sceneName, Action build) { s_Builders[sceneName] = build; }

        public static Scene GetActiveScene() { return new Scene { name = s_ActiveScene }; }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation operation = new AsyncOperation();
            foreach (GameObject go in GameObject.AllObjects.FindAll(go => go.transform.parent == null && !go.DontDestroy))
            {
                Object.DestroyImmediate(go);
            }
            s_ActiveScene = sceneName;
            if (s_Builders.TryGetValue(sceneName, out Action build))
            {
                build();
            }
            operation.progress = 1f;
            operation.isDone = true;
            return operation;
        }
    }
}
