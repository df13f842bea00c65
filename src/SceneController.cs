/*
 * Loads the scenes by name. The loading kind tells which way the player goes; from the menu to a
 * level is the only one.
 */
using UnityEngine.SceneManagement;

public class SceneController
{
    public enum LoadingScene
    {
        MenuToGame
    }

    public static void LoadScene(string sceneName, LoadingScene loadingScene)
    {
        SceneManager.LoadScene(sceneName);
    }
}
