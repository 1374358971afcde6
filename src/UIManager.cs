using UnityEngine;
using UnityEngine.SceneManagement;

public class UIManager : MonoBehaviour
{
    public void StartGame() // start the game
    {
        // Unlike the other buttons, this load is asynchronous, so the menu stays until Level 01
        // has loaded.
        SceneManager.LoadSceneAsync("Level 01");   // load the first level
    }

    public void ExitGame() // quit the game
    {
        Application.Quit(); // exit the game
    }

    public void MainMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }

    public void Controls()
    {
        SceneManager.LoadScene("Controls");
    }

    public void Credits()
    {
        SceneManager.LoadScene("Credits");
    }
}
