// Stand-in for the Unity engine (no registry serves it): SceneManager and AsyncOperation. A load
// unloads every object not under DontDestroyOnLoad and raises sceneLoaded, where the host builds
// the scene.
using UnityEngine.Events;

namespace UnityEngine
{
    public class AsyncOperation
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
    }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        // At the end of the current frame, or at once when no frame is running.
        public static void LoadScene(string sceneName)
        {
            Host.RequestLoad(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            Host.RequestLoad(sceneName);
            return new AsyncOperation();
        }

        internal static void RaiseLoaded(string sceneName)
        {
            sceneLoaded?.Invoke(new Scene { name = sceneName }, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            sceneLoaded = null;
        }
    }
}
