/*
 * Gives a menu button hover feedback by growing it to 1.1 and back. Through Push it plays a click
 * sound and then starts the game, quits, or returns to the Menu scene after a loading-screen
 * tween.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{

    public enum ButtonType { start, exit, mainmenu };
    public Image loadingScreenImage;
    public bool pressed;
    public bool mouseOver;
    public ButtonType buttonType;  
    
    public void OnPointerEnter(PointerEventData eventData)
    {
        // mouseOver keeps repeated enter events from restarting the grow tween.
        if (!mouseOver)
        {
            GetComponent<RectTransform>().DOScaleX(1.1f, .1f).SetEase(Ease.InOutExpo);
            GetComponent<RectTransform>().DOScaleY(1.1f, .1f).SetEase(Ease.InOutExpo);
            mouseOver = true;
        }
    }



    public void OnPointerExit(PointerEventData eventData)
    {
        if (mouseOver)
        {
            GetComponent<RectTransform>().DOScaleX(1.0f, .1f).SetEase(Ease.InOutExpo);
            GetComponent<RectTransform>().DOScaleY(1.0f, .1f).SetEase(Ease.InOutExpo);
            mouseOver = false;
        }
    }
    public void OpenLoadingScreen()
    {
        loadingScreenImage.rectTransform.DOScaleX(1, 0.2f);
        // The scene loads when the longer Y tween ends.
        loadingScreenImage.rectTransform.DOScaleY(1, 0.3f).OnComplete(GoToMainMenu);
    }

    void GoToMainMenu()
    {
        SceneManager.LoadScene("Menu");
    }


    public void Push()
    {
        AudioEngine.GetInstance().PlayAudioEffect(1, AudioEngine.GetInstance().afx_trafficLightOn);

        // The sound plays for every button type before the dispatch.
        switch (buttonType)
        {
            case ButtonType.exit:
                {
                    MainMenuHandler.instance.Exit();
                    break;
                }
            case ButtonType.mainmenu:
                {
                    OpenLoadingScreen();
                    break;
                }
            case ButtonType.start:
                {
                    // pressed is never cleared here, so only the first Start press opens the
                    // loading screen.
                    if (!pressed)
                    {
                        pressed = true;
                        Debug.Log("open loading screen");
                        MainMenuHandler.instance.OpenLoadingScreen();
                    }
                   
                    break;
                }
            default:
                break;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // A click shrinks the button to nothing in 0.02 s; this handler does not call Push.
        GetComponent<RectTransform>().DOScaleX(0.0f, .02f).SetEase(Ease.InOutExpo);
        GetComponent<RectTransform>().DOScaleY(0.0f, .02f).SetEase(Ease.InOutExpo);
    }
    
    
}
