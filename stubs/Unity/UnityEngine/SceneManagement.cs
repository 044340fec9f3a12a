// Stands in for UnityEngine.SceneManagement (Scene, SceneManager) and AsyncOperation; scenes are the host's registered builders.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        internal void Finish() { isDone = true; }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>The loaded scene, or the DontDestroyOnLoad pseudo-scene (build index -1).</summary>
    public struct Scene
    {
        readonly int handle;
        internal Scene(int handle) { this.handle = handle; }
        bool Current => handle != 0 && handle == Engine.sceneHandle;
        public string name => handle == Engine.DdolScene ? "DontDestroyOnLoad" : Current ? Engine.sceneName : null;
        public int buildIndex => Current ? Engine.sceneIndex : -1;
        public bool isLoaded => handle == Engine.DdolScene || Current;
        public GameObject[] GetRootGameObjects() => Engine.SceneRoots(handle).ToArray();
    }

    /// <summary>Loads happen at the start of the next frame.</summary>
    public static class SceneManager
    {
        static bool HasDdol => Engine.SceneRoots(Engine.DdolScene).Count > 0;
        /// <summary>
        /// The DontDestroyOnLoad scene is counted here once it has roots; Unity's sceneCount and
        /// GetSceneAt leave it out.
        /// </summary>
        public static int sceneCount => (Engine.sceneHandle != 0 ? 1 : 0) + (HasDdol ? 1 : 0);
        public static Scene GetActiveScene() => new Scene(Engine.sceneHandle);
        public static Scene GetSceneAt(int index) =>
            index == 0 && Engine.sceneHandle != 0 ? GetActiveScene()
            : index < sceneCount ? new Scene(Engine.DdolScene)
            : throw new ArgumentException("Invalid scene index");
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestLoad(sceneBuildIndex);
        public static void LoadScene(string sceneName) => Engine.RequestLoad(IndexOf(sceneName));
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Engine.RequestLoad(sceneBuildIndex);
        static int IndexOf(string name) => Engine.scenes.Where(s => s.Value.name == name).Select(s => (int?)s.Key).FirstOrDefault() ?? -1;
    }
}
