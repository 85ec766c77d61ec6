/*
 * Runs a round's countdown, starting at 120 seconds and shown as m:ss through UIManager every
 * frame, and a jam meter built from the cars that RoadManager tracks. When time runs out it plays
 * the game-over sound, sets gameOver and invokes gameOverEvent. RoadManager subscribes to that
 * event. In the menu scene (mainMenu true), Start leaves the timer off and the jam meter is
 * skipped.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{

    public bool mainMenu;
    public static GameManager instance;
    public delegate void GameOverDelegate();
    public GameOverDelegate gameOverEvent;
    public int level = 1;
    private int goalID = 1;
    public int carsCleared;
    public bool levelChangeInProgress;
    public bool gameOver;
    public float startTime;
    public bool timeLeft;
    public bool timerOn;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        if (!mainMenu)
        {
            startTime = 120;
            timeLeft = true;
            timerOn = true;
            UIManager.instance.levelClearEvent += AddMoreTime;
        }
    }

    void AddMoreTime()
    {
        float tempTime = startTime + 60.0f;
    }

    void HandleTimer()
    {
        // A stopped timer freezes the countdown. RoadManager clears timerOn whenever it adds a
        // crossroad. After game over nothing here runs again.
        if (!timerOn || gameOver)
            return;

        // Game over fires one frame after the countdown reaches zero. timeLeft is cleared further
        // down and only read here on the next call.
        if (!timeLeft && !gameOver)
        {
            AudioEngine.GetInstance().PlayAudioEffect(1, AudioEngine.GetInstance().afx_gameover);
            gameOver = true;
            gameOverEvent();
            return;
        }

        startTime -= Time.deltaTime;

        // Example: startTime 125.7 gives min 2 by integer division and sec 5.7. sec is truncated
        // to 5 and padded to "05", so the text reads 2:05.
        float min = (int)startTime / 60;
        float sec = startTime % 60;
        string minutes = min.ToString();
        string seconds = string.Empty;
        int secToInt = (int)sec;
        if (secToInt < 10)
        {
            seconds = "0" + secToInt;
        }
        else
        {
            seconds = secToInt.ToString("f0");
        }

        // stop if timer hits 0
        if (sec <= 0 && min <= 0)
        {
            // Both parts are zero or less only once startTime itself is at or below zero. At 0.3
            // the text already shows 0:00, but time still remains.
            timeLeft = false;
        }
        string timeText = minutes + ":" + seconds;
        UIManager.instance.UpdateTimeLeft(timeText);
    }

    public string ConvertedTime(float timeToConvert)
    {
        float min = (int)timeToConvert / 60;
        float sec = timeToConvert % 60;
        string minutes = min.ToString();
        string seconds = string.Empty;
        int secToInt = (int)sec;
        if (secToInt < 10)
        {
            seconds = "0" + secToInt;
        }
        else
        {
            seconds = secToInt.ToString("f0");
        }

        // stop if timer hits 0
        if (sec <= 0 && min <= 0)
        {
            timeLeft = false;
        }
        string timeText = minutes + ":" + seconds;
        return timeText;
    }

    // Update is called once per frame
    void Update()
    {
        HandleTimer();
        CalculateJamMeter();
    }

    public void ClearCar()
    {
        carsCleared++;

        if (carsCleared == 30)
        {
            
        }
    }

    public void LevelCleared()
    {
        RoadManager.instance.AddNewCrossRoads(true);
    }

    void CalculateJamMeter()
    {
        if (instance.mainMenu)
            return;

        if (RoadManager.instance.activeCars.Count <= 0)
            return;

        float stationaryCars = 0;

        for (int i = 0; i < RoadManager.instance.activeCars.Count; i++)
        {
            if (!RoadManager.instance.activeCars[i].isMoving)
            {
                stationaryCars += 1;
            }
        }

        if (stationaryCars == 0)
        {
            UIManager.instance.UpdateJamMeter(0.0f);
        }
        else if (stationaryCars > 0)
        {
            // This is the stuck share of capacity, allowing 8 waiting cars per crossroad: 4
            // stopped cars over 2 crossroads give 4 / 16 = 0.25. The value is not clamped, so it
            // passes 1 above 8 stopped cars per crossroad.
            float jamResult = stationaryCars / (8 * RoadManager.instance.crossroadObjects.Count);
            UIManager.instance.UpdateJamMeter(jamResult);
        }
    }
}
