/*
 * Checks single rules of the game by calling the managers' methods directly instead of typing
 * commands. xUnit creates a new instance for each test, so the constructor gives every test a
 * freshly loaded Game scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static TrafficLightDirection;

// The rules that the jobs rest on, run in the Game scene.
public class RuleTests
{
    public RuleTests() { Play.Load("Game"); }

    [Fact]
    public void TimerTextShowsMinutesAndTwoDigitSeconds()
    {
        // The seconds are truncated and padded to two digits, so 65.5 becomes 1 min 5 s, shown as
        // "1:05".
        Assert.Equal("1:05", GameManager.instance.ConvertedTime(65.5f));
        Assert.Equal("0:09", GameManager.instance.ConvertedTime(9.5f));
    }

    [Fact]
    public void RedLightTextAtZeroIsGreyedOut()
    {
        UIManager.instance.UpdateRedLightsText(0);
        Assert.Equal("Red Lights Left: <color=#FFFFFF55>0</color>/3", UIManager.instance.redLightsLeftText.text);
    }

    [Fact]
    public void RankNameStaysForALevelPastTheNamedRanks()
    {
        // Level 21 sets the last rank message, and moving on to 23 keeps that text while the rank
        // number changes.
        UIManager.instance.SetLevelAndRankText(21);
        UIManager.instance.SetLevelAndRankText(23);
        Assert.Equal("Rank <color=#FFEC5DFF>23</color>", UIManager.instance.levelText.text);
        Assert.Equal("This is the last rank. Really.", UIManager.instance.rankText.text);
    }

    [Fact]
    public void OppositeDirections()
    {
        RoadManager roads = RoadManager.instance;
        // NONE maps to itself.
        Assert.Equal(new[] { SOUTH, WEST, NORTH, EAST, NONE }, new[] { NORTH, EAST, SOUTH, WEST, NONE }.Select(roads.GetOppositeDir));
    }

    [Fact]
    public void SpawningIsBlockedByACarOnTheSpawn()
    {
        Play.Do("wait 1");
        CrossroadObject crossroad = RoadManager.instance.crossroadObjects[0];
        CarObject car = CarPool.instance.GetPooledObject();
        car.gameObject.SetActive(true);
        car.transform.position = crossroad.carSpawnNorth.position;
        // A car on the spawn point blocks it, while a car 7 units away along x does not.
        Assert.False(crossroad.canSpawn(crossroad.carSpawnNorth));
        car.transform.position = crossroad.carSpawnNorth.position + new Vector3(7f, 0, 0);
        Assert.True(crossroad.canSpawn(crossroad.carSpawnNorth));

        // With every pooled car taken, spawning does nothing.
        foreach (CarObject pooled in CarPool.instance.pooledObjects) pooled.gameObject.SetActive(true);
        // With no free pooled car, eight spawn attempts add nothing.
        for (int i = 0; i < 8; i++) crossroad.SpawnCar();
        Assert.Empty(RoadManager.instance.activeCars);
    }

    [Fact]
    public void JamMeterFollowsStationaryCarsOverEightPerCrossroad()
    {
        Play.Do("wait 1");
        // A cap of zero stops new spawns, so only the four cars placed here count.
        RoadManager.instance.maxCars = 0;
        for (int i = 0; i < 4; i++)
        {
            CarObject car = CarPool.instance.GetPooledObject();
            car.transform.position = new Vector3(100f + 10 * i, 0, 100f);
            car.gameObject.SetActive(true);
            car.Initialize(NORTH);
            car.initialized = car.isMoving = false;
        }
        Play.Do("wait 3");
        // 4 stationary cars against 8 per crossroad, with one crossroad, gives 4/8 = 0.5.
        Assert.Equal(0.5f, UIManager.instance.jamMeterFill.fillAmount, 2);
    }

    [Fact]
    public void RedLightBudgetGrowsEveryOtherLevel()
    {
        Play.Do("wait 1");
        // Each call advances a level. Reaching level 2 keeps the budget at 3, and level 3 raises
        // it to 4 and refills it.
        RoadManager.instance.AddNewCrossRoads(true);
        Assert.Equal(3, RoadManager.instance.maxRedLights);
        RoadManager.instance.AddNewCrossRoads(true);
        Assert.Equal(4, RoadManager.instance.maxRedLights);
        Assert.Equal(4, RoadManager.instance.redLightsLeft);
        Assert.Equal(3, GameManager.instance.level);
    }

    [Fact]
    public void LevelAdvanceSkipsACrossroadWithNoOpenSide()
    {
        Play.Do("wait 1");
        RoadManager.instance.AddNewCrossRoads(true);
        // With every side of the first crossroad closed, the next three advances still reach level
        // 5 with 5 crossroads.
        foreach (TrafficLightDirection d in Scenes.Directions) RoadManager.instance.crossroadObjects[0].CloseConnection(d);
        for (int i = 0; i < 3; i++) RoadManager.instance.AddNewCrossRoads(true);
        Assert.Equal(5, GameManager.instance.level);
        Assert.Equal(5, RoadManager.instance.crossroadObjects.Count);
    }

    [Fact]
    public void PromotionWithNoListenerStillResumesTheTimer()
    {
        Play.Do("wait 1");
        // With no promotion listener, the text still appears and the timer still resumes within 5
        // s.
        UIManager.instance.promotionEvent = null;
        RoadManager.instance.AddNewCrossRoads(true);
        Play.Do("wait 5");
        Assert.StartsWith("You got a promotion!", UIManager.instance.promotionText.text);
        Assert.True(GameManager.instance.timerOn);
    }
}
