// Stand-in for the Unity engine (not the engine): scene loading through EnginePlayer's builders.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>At the end of the frame: every object not kept is destroyed and the scene is built.</summary>
        public static void LoadScene(string sceneName) => EnginePlayer.LoadScene(sceneName, 0, null);

        /// <summary>The same, one frame later; the operation is then done.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation operation = new AsyncOperation();
            EnginePlayer.LoadScene(sceneName, 1, operation);
            return operation;
        }
    }
}
