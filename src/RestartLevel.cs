using UnityEngine;
using UnityEngine.SceneManagement;

public class RestartLevel : MonoBehaviour
{
    [SerializeField] private GameObject gameOverScreen;

    public void ShowGameOver()
    {
        gameOverScreen.SetActive(true);
    }

    // Called by the restart button on the game-over screen.
    public void Restart()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
