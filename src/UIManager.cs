/*
 * Drives the game's heads-up display and the animated sequences that run between levels. Other
 * scripts push values in through the public update methods, and each method rewrites one text or
 * meter. Each time the jam meter animates, it also checks whether the level should end; when it
 * does, it starts the bonus-time count-up. The level-clear popup hands off to the promotion banner
 * through tween completion callbacks, and the timer is turned back on only after the banner
 * shrinks away. Once the game-over flag is set, meter updates stop.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIManager : MonoBehaviour
{
    #region Singleton

    /// <summary>
    /// Set in Awake, so it always points at the most recent UIManager to wake.
    /// </summary>
    public static UIManager instance;

    #endregion Singleton

    public delegate void LevelClearDelegate();
    /// <summary>
    /// Invoked from the jam meter coroutine when a level is cleared, before GameManager is told
    /// about it.
    /// </summary>
    public LevelClearDelegate levelClearEvent;

    public delegate void PromotionDelegate();
    public PromotionDelegate promotionEvent;

    public TextMeshProUGUI promotionText;
    public Image promotionImageBG;
    public TextMeshProUGUI levelText;
    public TextMeshProUGUI rankText;
    public float jamPercentage;
    public Image jamMeterFill;
    public GameObject mainmenuButtonGO;
    public RectTransform mainMenuButtonRect;

    /// <summary>
    /// Holds the meter animation that is running now, so a new update can stop it before starting
    /// its own.
    /// </summary>
    public IEnumerator jamMeterFillCoroutine;
    public TextMeshProUGUI timeLeftText;
    public Image gameOverBGImage;
    public TextMeshProUGUI gameOverText;
    public TextMeshProUGUI levelClearFeedbackText;
    /// <summary>
    /// LevelClearPopup picks one entry at random, so the list must hold at least one message.
    /// </summary>
    public List<string> levelClearMessages;

    // Rank names
    public Dictionary<int, string> rankNames;

    // Red light counter text
    public TextMeshProUGUI redLightsLeftText;

    [HideInInspector]
    public bool gameOver;

    // Initialization and variables
    private void Awake()
    {
        instance = this;

        // Created before InitRanks fills it, since Add on an unset dictionary would throw.
        rankNames = new Dictionary<int, string>();

        InitRanks();
    }

    // Game initialization happens here
    private void Start()
    {
        // Start runs after every Awake in the scene, so any instance assigned in another Awake is
        // ready here. Handlers run in the order they are added, so the screen animation starts
        // before the flag is set.
        GameManager.instance.gameOverEvent += ShowGameOverScreen;
        GameManager.instance.gameOverEvent += GameOver;
    }

    // Populate the Ranks Dictionary
    private void InitRanks()
    {
        rankNames.Add(1, "Traffic Guard Intern");
        rankNames.Add(2, "Traffic Guard Trainee");
        rankNames.Add(3, "Junior Traffic Guard");
        rankNames.Add(4, "Senior Traffic Guard");
        rankNames.Add(5, "Veteran Traffic Guard");
        rankNames.Add(6, "Traffic Guard Executive");
        rankNames.Add(7, "Legendary Traffic Guard");
        rankNames.Add(8, "CEO of Traffic Jammers Ltd.");
        rankNames.Add(9, "Traffic Guard Ninja");
        rankNames.Add(10, "Superhero Traffic Guard");
        rankNames.Add(11, "Spacetime Traffic Guard");
        rankNames.Add(12, "Divine Traffic Guard");
        rankNames.Add(13, "Ludum Dare 40 All-Star");
        rankNames.Add(14, "We run out of names..");
        rankNames.Add(15, "We didn't expect you here..");
        rankNames.Add(16, "You are cheating, right?");
        rankNames.Add(17, "...");
        rankNames.Add(18, "... you are still here?");
        rankNames.Add(19, "...");
        rankNames.Add(20, "...");
        rankNames.Add(21, "This is the last rank. Really.");
        rankNames.Add(22, "...");
        // Keys 23 and 26 are not added, so SetLevelAndRankText leaves the previous rank name
        // showing for those levels.
        rankNames.Add(24, "...");
        rankNames.Add(25, "...");
        rankNames.Add(27, "...");
        rankNames.Add(28, "...");
        rankNames.Add(29, "...");
        rankNames.Add(30, "...");
    }

    // Update time left visually
    public void UpdateTimeLeft(string time)
    {
        timeLeftText.text = "Time Left: " + time;
    }

    // Set level
    public void SetLevelAndRankText(int level)
    {
        // The level number is wrapped in a rich-text color tag so only the number takes the
        // highlight color.
        levelText.text = "Rank <color=#FFEC5DFF>" + level.ToString() + "</color>";
        // Update the level name text, too
        if (rankNames.ContainsKey(level))
        {
            string rankName = rankNames[level];
            rankText.text = rankName;
        }
    }

    // Mark the game as over
    private void GameOver()
    {
        gameOver = true;
    }

    // Update Jam Meter
    public void UpdateJamMeter(float percentage)
    {
        if(gameOver)
        {
            return;
        }
        // Stopping the old coroutine keeps two animations from pulling the fill toward different
        // targets in the same frame.
        if(jamMeterFillCoroutine != null)
        {
            StopCoroutine(jamMeterFillCoroutine);
        }
        jamMeterFillCoroutine = UpdateJamMeter_Co(percentage, 0.5f);
        StartCoroutine(jamMeterFillCoroutine);
    }

    // Lerp fill amount over a small time period for nicer visual effect
    private IEnumerator UpdateJamMeter_Co(float end, float time)
    {
        float elapsedTime = 0.0f;
        while(elapsedTime < time)
        {
            // Each frame lerps from the current fill, not from the starting value, so the bar
            // eases out. On the last pass t is just under 1, so the bar can stop slightly short of
            // end.
            jamMeterFill.fillAmount = Mathf.Lerp(jamMeterFill.fillAmount,
                end, (elapsedTime / time));
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();

            // Level up if Jam Meter is full and we aren't already in a level up process
            if(jamMeterFill.fillAmount >= 0.97f
                && !GameManager.instance.levelChangeInProgress
                && RoadManager.instance.currentCars > 2)
            {
                // Set before anything else so that later frames and other meter updates can't
                // start a second level-up.
                GameManager.instance.levelChangeInProgress = true;
                AudioEngine.GetInstance().PlayAudioEffect(1,
                    AudioEngine.GetInstance().afx_levelUp);
                
                if (levelClearEvent != null)
                {
                    levelClearEvent();
                }
                
                GameManager.instance.LevelCleared();
                UpdateTimeAddition();
            }
        }
    }

    // Update how many red lights player can still place on field
    public void UpdateRedLightsText(int lights)
    {
        if(lights > 0)
        {
            // Both branches build the same "left/max" text. Only the color tag around the count
            // differs, marking when no lights remain.
            redLightsLeftText.text = "Red Lights Left: <color=#98FF9DFF>"
                + lights.ToString() + "</color>/" + RoadManager.instance.maxRedLights;
        }
        else
        {
            redLightsLeftText.text = "Red Lights Left: <color=#FFFFFF55>"
                + lights.ToString() + "</color>/" + RoadManager.instance.maxRedLights;
        }
    }


    public void ShakeRedLightsLeftText()
    {
        // Shakes for 0.5 s with strength 5, vibrato 10 and randomness 90, fading the shake out.
        // Afterwards the text is snapped back to the origin of its parent.
        redLightsLeftText.rectTransform.DOShakePosition(0.5f, 5.0f, 10, 90, false, true)
            .OnComplete(ResetRedLightsTextPositionToDefault);
    }

    public void ResetRedLightsTextPositionToDefault()
    {
        redLightsLeftText.rectTransform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
    }

    public void ResetRedLightsTextColorToDefault()
    {
        redLightsLeftText.color = Color.white;
    }

    // Animate the level clear popup with a random message
    public void LevelClearPopup()
    {
        // The popup ends 3000 units to the right, so each call first resets it to the center,
        // flipped 180 degrees and scaled to zero.
        levelClearFeedbackText.rectTransform.localRotation = Quaternion.Euler(0.0f, 0.0f, 180.0f);
        levelClearFeedbackText.rectTransform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        levelClearFeedbackText.rectTransform.localScale = new Vector3(0.0f, 0.0f, 1.0f);

        // Random.Range with ints excludes the max, so any index from 0 to Count-1 can be picked.
        levelClearFeedbackText.text = levelClearMessages[Random.Range(0, levelClearMessages.Count)];

        // Rotate into place
        levelClearFeedbackText.rectTransform.DOLocalRotate(
            new Vector3(0.0f, 0.0f, 0.0f),
            0.55f,
            RotateMode.Fast).SetEase(Ease.InOutElastic);

        // Pulsate
        levelClearFeedbackText.rectTransform.DOScaleX(
           1.0f,
           0.25f
        ).SetEase(Ease.InOutCirc);
        // Only the Y scale tween carries the callback. Both tweens last 0.25 s, so the hide starts
        // once the popup is fully grown.
        levelClearFeedbackText.rectTransform.DOScaleY(
           1.0f,
           0.25f
        ).SetEase(Ease.InOutCirc).OnComplete(HideLevelClearPopup);
    }

    // Show "You received a promotion!" text
    public void ShowPromotionText()
    {
        // Display text <public so we can listen to this in other scripts if this is needed in the future, to make the game juicier>
        if (promotionEvent != null)
        {
            promotionEvent();
        }

        AudioEngine.GetInstance().PlayAudioEffect(1,
            AudioEngine.GetInstance().afx_promotion);
        
        // Reads whatever rank name rankText currently shows, so that text must already be set for
        // the new rank.
        promotionText.text = "You got a promotion! \n<size=50%>" + rankText.text + "</size>";

        // Scale-by adds 1 to each axis. HidePromotionText_Co leaves the scale at zero, so the
        // banner grows from 0 to 1.
        promotionText.rectTransform.DOBlendableScaleBy(new Vector3(1.0f, 1.0f, 1.0f), 0.5f).SetEase(Ease.InOutExpo);

        promotionImageBG.rectTransform.DOKill();
        promotionImageBG.rectTransform
            .DOBlendableScaleBy(new Vector3(1.0f, 1.0f, 1.0f), 0.5f)
            .SetEase(Ease.OutBounce)
            .OnComplete(HidePromotionText);

        // SetLoops(-1) makes the background spin forever. The hide only scales it to zero, so each
        // banner first kills the spin of the one before.
        promotionImageBG.rectTransform
            .DOLocalRotate(new Vector3(0.0f, 0.0f, -360.0f), 3.25f, RotateMode.LocalAxisAdd).SetLoops(-1)
            .SetEase(Ease.Linear);
    }

    // Called from ShowPromotionText()
    private IEnumerator HidePromotionText_Co()
    {
        // The banner stays up for 1.5 s before it shrinks. Only after the background shrinks does
        // the timer turn back on.
        yield return new WaitForSeconds(1.5f);
        promotionText.rectTransform.DOScaleX(0.0f, 0.25f).SetEase(Ease.InOutCirc);
        promotionText.rectTransform.DOScaleY(0.0f, 0.25f).SetEase(Ease.InOutCirc);

        promotionImageBG.rectTransform.DOScaleX(0.0f, 0.25f).SetEase(Ease.InOutCirc);
        promotionImageBG.rectTransform.DOScaleY(0.0f, 0.25f).SetEase(Ease.InOutCirc).OnComplete(ContinueTimer);
    }

    // Called as a callback delegate
    private void ContinueTimer()
    {
        GameManager.instance.timerOn = true;
    }

    // Add time to level clear bounty
    public void UpdateTimeAddition()
    {
        StartCoroutine(UpdateAddedTime_Co());
    }

    // Visual updating for the time
    private IEnumerator UpdateAddedTime_Co()
    {

        float elapsedTime = 0.0f;
        float time = 3.0f;

        // The target is fixed at the start: with startTime 30, the display counts toward 90 over 3
        // seconds. Because each step lerps from the current value, the count slows as it nears the
        // target.
        float addedTime = GameManager.instance.startTime + 60.0f;

        while(elapsedTime < time)
        {
            GameManager.instance.startTime = Mathf.Lerp(GameManager.instance.startTime,
                addedTime, (elapsedTime / time));
            elapsedTime += Time.deltaTime;
            UpdateTimeLeft(GameManager.instance.ConvertedTime(GameManager.instance.startTime));
            yield return new WaitForEndOfFrame();
        }
    }

    private void HideLevelClearPopup()
    {
        StartCoroutine(HideLevelClearPopup_Co());
    }

    private void HidePromotionText()
    {
        StartCoroutine(HidePromotionText_Co());
    }

    private IEnumerator HideLevelClearPopup_Co()
    {
        yield return new WaitForSeconds(0.75f);
        // After 0.75 s the popup slides off to x = 3000 in 0.3 s, and the promotion banner
        // follows.
        levelClearFeedbackText.rectTransform.DOLocalMoveX(3000.0f, 0.3f).SetEase(Ease.InQuad)
            .OnComplete(ShowPromotionText);
    }

    private void Update()
    {

    }

    // You didn't reach the next level!!1
    public void ShowGameOverScreen()
    {
        CameraManager.instance.DoGameOverFX();

        // Uses the same scale-by-one approach as the promotion banner, so these elements must
        // start at scale zero. Nothing here hides them again.
        gameOverText.rectTransform.DOBlendableScaleBy(new Vector3(1.0f, 1.0f, 1.0f), 0.5f).SetEase(Ease.InOutExpo);

        gameOverBGImage.rectTransform
            .DOBlendableScaleBy(new Vector3(1.0f, 1.0f, 1.0f), 0.5f)
            .SetEase(Ease.OutBounce);

        gameOverBGImage.rectTransform
            .DOLocalRotate(new Vector3(0.0f, 0.0f, -360.0f), 3.25f, RotateMode.LocalAxisAdd).SetLoops(-1)
            .SetEase(Ease.Linear);

        mainmenuButtonGO.SetActive(true);

        mainMenuButtonRect.DOBlendableScaleBy(new Vector3(1.0f, 1.0f, 1.0f), 0.5f).SetEase(Ease.OutBounce);
    }
}
