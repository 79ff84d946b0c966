/*
 * Menu button handlers: campaign loads the next scene in build order, while endless and
 * multiplayer load their scenes by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    public void StartCampaign()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }

    public void StartEndless()
    {
        SceneManager.LoadScene("EndlessLevel");
    }

    public void StartMultiplayer()
    {
        SceneManager.LoadScene("Multiplayer");
    }
}
