/*
 * Shuts down networking, removes the NetworkManager component, then returns to the main menu
 * scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Unity.Netcode;

public class Disconnect : NetworkBehaviour
{
    public void ExitButton()
    {
        NetworkManager.Singleton.Shutdown();
        Destroy(NetworkManager);
        SceneManager.LoadScene("MainMenu");
    }
}
