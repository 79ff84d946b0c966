/*
 * Escape toggles the menu object. isMenuOn starts false, so the first press activates the menu.
 * BackToMenu loads the main menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuController : MonoBehaviour
{
    [SerializeField] private GameObject menu;

    private bool isMenuOn;

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            menu.SetActive(!isMenuOn);
            isMenuOn = !isMenuOn;
        }
    }

    public void BackToMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }
}
