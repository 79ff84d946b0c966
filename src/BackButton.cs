/*
 * Destroys the NetworkManager component, then loads the main menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Unity.Netcode;

public class BackButton : NetworkBehaviour
{
    public void BackToMenu()
    {
        Destroy(NetworkManager);
        SceneManager.LoadScene("MainMenu");
    }
}
