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

        // The host: builds root objects written as a text view (several roots, each at no indent) into the scene
        public static GameObject[] BuildRoots(string view)
        {
            List<GameObject> roots = new List<GameObject>();
            List<string> lines = new List<string>();
            foreach (string line in (view + "\n").Split('\n'))
            {
                if (line.Trim().Length > 0 && !char.IsWhiteSpace(line[0]) && lines.Count > 0)
                {
                    roots.Add(View.Build(lines.ToArray(), true));
                    lines.Clear();
                }
                if (line.Trim().Length > 0)
                {
                    lines.Add(line.TrimEnd('\r'));
                }
            }
            if (lines.Count > 0)
            {
                roots.Add(View.Build(lines.ToArray(), true));
            }
            return roots.ToArray();
        }

        public static Scene GetActiveScene() { return new Scene { name = s_ActiveScene }; }

        private static string s_Loading;
        private static AsyncOperation s_Operation;

        // Done on the next frame: the old scene's root objects go, the registered ones are built
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            s_Loading = sceneName;
            s_Operation = new AsyncOperation();
            return s_Operation;
        }

        internal static void FinishLoad()
        {
            if (s_Operation == null)
            {
                return;
            }
            string sceneName = s_Loading;
            AsyncOperation operation = s_Operation;
            s_Operation = null;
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
        }
    }
}
