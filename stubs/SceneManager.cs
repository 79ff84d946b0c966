// Stand-in for the Unity engine's scene manager.
namespace UnityEngine.SceneManagement;

public enum LoadSceneMode
{
    /// <summary>
    /// Only Single exists here; Unity also has Additive.
    /// </summary>
    Single
}

public struct Scene
{
    public string name;
    public int buildIndex;
}

public static class SceneManager
{
    public static void LoadScene(string sceneName) => Engine.next = sceneName;

    public static void LoadScene(int sceneBuildIndex) => Engine.next = Engine.scenes[sceneBuildIndex];

    public static Scene GetActiveScene() => new Scene { name = Engine.scene, buildIndex = Engine.scenes.IndexOf(Engine.scene) };
}
