/*
 * Drives the menu panels. Escape toggles the main menu and hides the about panel, the resume
 * button is shown each frame only while GameController has an active level, and the button
 * handlers switch panels or act through GameController and MusicController.
 */
using UnityEngine;

public class MenuController : MonoBehaviour
{
    public MusicController music;
    public GameObject mainMenu;
    public GameObject aboutMenu;
    public GameObject winMenu;
    public GameObject resumeButton;
    public GameController gameController;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            aboutMenu.SetActive(false);
            mainMenu.SetActive(!mainMenu.activeSelf);
        }

        // Unity treats a destroyed level as false, so once WinGame destroys it, the resume button
        // hides on a later frame.
        if (resumeButton.activeSelf)
        {
            if (!gameController.activeLevel)
                resumeButton.SetActive(false);
        }
        else
        {
            if (gameController.activeLevel)
                resumeButton.SetActive(true);
        }
    }

    /// <summary>
    /// Shows a win message.
    /// </summary>
    public void WinGame()
    {
        mainMenu.SetActive(false);
        aboutMenu.SetActive(false);
        winMenu.SetActive(true);
    }



    /*
     * BUTTON METHODS
     */

    public void Resume()
    {
        // Keeps the menu open when there is no level to return to.
        if (!gameController.activeLevel)
            return;

        this.mainMenu.SetActive(false);
    }

    public void NewGame()
    {
        gameController.BeginLevelOne();
        this.mainMenu.SetActive(false);
    }

    public void BackToMain()
    {
        this.aboutMenu.SetActive(false);
        this.winMenu.SetActive(false);
        this.mainMenu.SetActive(true);
    }

    public void About()
    {
        this.mainMenu.SetActive(false);
        this.aboutMenu.SetActive(true);
    }

    public void ToggleMusic()
    {
        music.toggleOnOff();
    }

    public void Quit()
    {
        Application.Quit();
    }
}
