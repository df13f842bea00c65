/*
 * Stand-in for the engine's scene loading (UnityEngine.SceneManagement): the host builds the scene.
 */
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Ends the current scene's objects and has Engine.SceneBuilder build the named one.</summary>
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
    }
}
