// Stand-in for the Unity engine: scene loading (scenes are set-ups registered with EngineLoop.RegisterScene).
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { EngineLoop.RequestScene(sceneName); }
        public static AsyncOperation LoadSceneAsync(string sceneName) => EngineLoop.RequestScene(sceneName);
    }
}
