/*
 * Plays the menu's loading transition and then loads the Game scene; Exit quits the application.
 * The Y tween is the longer one, so its OnComplete loads the scene only after both scale tweens
 * have ended.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenuHandler : MonoBehaviour
{
    public static MainMenuHandler instance;

    public Image loadingImage;

    private void Awake()
    {
        instance = this;
    }

    public void OpenLoadingScreen()
    {
        loadingImage.rectTransform.DOScaleX(1, 0.2f);
        loadingImage.rectTransform.DOScaleY(1, 0.3f).OnComplete(StartGame);
    }

    public void StartGame()
    {
        SceneManager.LoadScene("Game");
    }

    public void Exit()
    {
        Application.Quit();
    }
}
