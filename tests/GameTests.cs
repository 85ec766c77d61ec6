/*
 * Plays the Game scene through typed commands and checks what the player would see and hear: the
 * opening HUD, car flow, the red-light budget, level clear and promotion, time-out, the return to
 * the menu, the boost pad and camera control. Each test loads the scene itself, directly or
 * through Play.LevelUp, so it starts from a fresh game. Assertions read both the printed output,
 * where sounds show up as "sound: name" lines, and fields on the manager singletons.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static TrafficLightDirection;

public class GameTests
{
    /// <summary>
    /// The crossroad at index 0. After loading it is the only one, and after a level-up the new one
    /// is at index 1.
    /// </summary>
    static CrossroadObject First => RoadManager.instance.crossroadObjects[0];

    [Fact]
    public void GameStartsWithOneCrossroadAndACountdown()
    {
        Play.Load("Game");
        // 1.95 s after load the clock reads 118.05 s, which the truncating ConvertedTime shows as
        // 1:58.
        string shown = Play.Do("wait 1.95", "show");
        Assert.Single(RoadManager.instance.crossroadObjects);
        Assert.Equal(1f, First.transform.localScale.x, 3);
        Assert.True(First.canStartSpawning);
        Assert.Contains("Red Lights Left: <color=#98FF9DFF>3</color>/3", shown);
        Assert.Contains("Rank <color=#FFEC5DFF>1</color>", shown);
        Assert.Contains("Traffic Guard Intern", shown);
        Assert.Contains("Time Left: 1:58", shown);
    }

    [Fact]
    public void CarsSpawnAboutEveryThreeSecondsAndLeaveAtTheExits()
    {
        Play.Load("Game");
        Play.Do("wait 30");
        // Every car spawned so far has either been counted as cleared or is still active. At about
        // one car per 3 s, 30 s gives roughly 10, and the lower bound leaves room for spawns that
        // were blocked.
        int spawned = GameManager.instance.carsCleared + RoadManager.instance.activeCars.Count;
        Assert.InRange(spawned, 5, 10);
        Assert.True(GameManager.instance.carsCleared >= 3);
    }

    [Fact]
    public void RedLightsQueueCarsAndRunOut()
    {
        Play.Load("Game");
        Play.Do("wait 1");
        // Play.At turns the north toggler's screen position into a click command. Setting a light
        // spends one of the three red lights.
        string on = Play.Do(Play.At("click", First, NORTH));
        Assert.Contains("sound: trafficLightOn", on);
        Assert.Equal(2, RoadManager.instance.redLightsLeft);
        Assert.Contains(">2</color>/3", UIManager.instance.redLightsLeftText.text);
        Assert.True(First.trafficLightColliderNorth.boxCollider.enabled);

        Play.Do("wait 40");
        // North-bound cars held by the light are stopped on the +x side of its collider.
        var queued = RoadManager.instance.activeCars.Where(c => c.movingDirection == NORTH).ToList();
        Assert.True(queued.Count >= 2);
        Assert.All(queued, c => Assert.True(!c.isMoving && c.transform.position.x > First.trafficLightColliderNorth.transform.position.x));

        // Clicking a lit toggler switches it off, and 3 s later each held car is moving again or
        // has gone out at an exit.
        Assert.Contains("sound: trafficLightOff", Play.Do(Play.At("click", First, NORTH), "wait 3"));
        Assert.All(queued, c => Assert.True(c.isMoving || !c.active));

        // Switching north off gave its red light back, so these three clicks spend the whole
        // budget of 3.
        Play.Do(Play.At("click", First, EAST), Play.At("click", First, SOUTH), Play.At("click", First, WEST));
        Assert.Equal(0, RoadManager.instance.redLightsLeft);
        // With none left, the click plays no sound and leaves the light off.
        Assert.DoesNotContain("sound:", Play.Do(Play.At("click", First, NORTH)));
        Assert.False(First.trafficLightColliderNorth.on);
        Assert.NotEqual(Vector3.zero, UIManager.instance.redLightsLeftText.rectTransform.localPosition);
    }

    [Fact]
    public void JamFillsTheMeterAndPromotesToTheNextRank()
    {
        // Holds three red lights until the jam meter brings the game to level 2, and returns
        // everything printed along the way.
        string printed = Play.LevelUp();
        float timeAtClear = GameManager.instance.startTime;
        Assert.Contains("sound: levelUp", printed);
        Assert.All(Scenes.Directions, d => Assert.False(Host.Light(First, d).on));
        Assert.Empty(RoadManager.instance.activeCars);
        Assert.Contains(UIManager.instance.levelClearFeedbackText.text, UIManager.instance.levelClearMessages);
        Assert.Equal("Traffic Guard Trainee", UIManager.instance.rankText.text);
        Assert.Contains(">2</color>", UIManager.instance.levelText.text);

        CrossroadObject second = RoadManager.instance.crossroadObjects[1];
        // Crossroads sit 30 units apart, so this finds the side facing the new crossroad. For
        // example, if the second one is at first + 30·dir(EAST), toward is EAST.
        TrafficLightDirection toward = Scenes.Directions.First(d => second.crossroadNodePosition == First.crossroadNodePosition + RoadManager.instance.DirectionToVectorDir(d) * 30f);
        // Both spawn points on the joined sides are switched off.
        Assert.False(Host.Spawn(First, toward).gameObject.activeSelf || Host.Spawn(second, RoadManager.instance.GetOppositeDir(toward)).gameObject.activeSelf);

        printed = Play.Do("wait 3");
        Assert.Equal(8, First.treehandlers.Sum(h => h.trees.Count(t => t.gameObject.activeSelf)));
        Assert.Contains("sound: promotion", printed);
        Assert.StartsWith("You got a promotion!", UIManager.instance.promotionText.text);
        Assert.True((CameraManager.instance.cameraParentGO.transform.position - second.crossroadNodePosition).magnitude < 0.01f);
        // The timer stays paused while the promotion plays and runs again within two more seconds.
        Assert.False(GameManager.instance.timerOn);
        Play.Do("wait 2");
        Assert.True(GameManager.instance.timerOn);
        // startTime ends between 57 and 60 above its value at the clear.
        Assert.InRange(GameManager.instance.startTime, timeAtClear + 57, timeAtClear + 60);
    }

    [Fact]
    public void TimeOutEndsTheGame()
    {
        Play.Load("Game");
        Play.Do("wait 119.9");
        // The game ends within a second of the 120 s mark.
        Assert.Contains("sound: gameover", Play.Until(() => GameManager.instance.gameOver, 1));
        // The idle shake stays within 0.5 of the camera's place; the game-over shake goes further.
        Play.Until(() => (Camera.main.transform.localPosition - new Vector3(0, 100, 0)).magnitude > 0.6f, 1);
        // By now the game-over text, its background and the menu button have all scaled up to 1.
        Play.Do("wait 1");
        Assert.Empty(RoadManager.instance.activeCars);
        Assert.Equal(1f, UIManager.instance.gameOverText.rectTransform.localScale.x, 2);
        Assert.Equal(1f, UIManager.instance.gameOverBGImage.rectTransform.localScale.x, 2);
        Assert.True(UIManager.instance.mainmenuButtonGO.activeSelf);
        Assert.Equal(1f, UIManager.instance.mainMenuButtonRect.localScale.x, 2);

        // After game over, clicks do nothing and no cars come over 10 s.
        Assert.DoesNotContain("sound:", Play.Do(Play.At("click", First, NORTH), "wait 10"));
        Assert.False(First.trafficLightColliderNorth.on);
        Assert.Empty(RoadManager.instance.activeCars);
    }

    [Fact]
    public void MainMenuButtonLoadsTheMenuAfterGameOver()
    {
        Play.Load("Game");
        // Before game over the menu button is inactive, so the press finds no button.
        Assert.Contains("no button", Play.Do("press mainmenu"));
        Play.Do("wait 121", "press mainmenu", "wait 0.2");
        // Within 0.2 s of the press, the loading image has grown past half height, and the Menu
        // scene is up 0.5 s later.
        Assert.True(Object.FindObjectsOfType<MenuButton>()[0].loadingScreenImage.rectTransform.localScale.y > 0.5f);
        Play.Do("wait 0.5");
        Assert.Equal("Menu", Engine.sceneName);
    }

    [Fact]
    public void BoostPadSpeedsUpCarsOnItsLane()
    {
        Play.LevelUp();
        // By 15 s after the level-up, the boost ability is unlocked and its cooldown fill is
        // empty.
        Play.Do("wait 15");
        AbilityButton boost = AbilityManager.instance.boostButton.GetComponent<AbilityButton>();
        Assert.True(boost.unlocked && !boost.unlockText.enabled && boost.button.interactable);
        Assert.Equal(0f, boost.cooldownImg.fillAmount, 2);

        CrossroadObject second = RoadManager.instance.crossroadObjects[1];
        // Picks a side of the new crossroad that still spawns cars, so it is not the side joined
        // to the first crossroad.
        TrafficLightDirection lane = Scenes.Directions.First(d => Host.Spawn(second, d).gameObject.activeSelf);
        TrafficLightToggler toggler = Host.Light(second, lane).trafficLightToggler;

        // Pressing boost and hovering over a toggler shows its selector, and a right click cancels
        // the placement.
        Play.Do("press boost", Play.At("move", second, lane));
        Assert.True(toggler.abilitySelector.activeSelf);
        Play.Do(Play.At("rclick", second, lane));
        Assert.False(toggler.abilitySelector.activeSelf || AbilityManager.instance.abilityActive);

        // Press, hover and click place the pad. Placing it starts the toggler's cooldown and
        // disables the button.
        string printed = Play.Do("press boost", Play.At("move", second, lane), Play.At("click", second, lane));
        Assert.Contains("sound: powerup", printed);
        Assert.True(toggler.abilityCooldown.activeSelf && toggler.abilityActive);
        Assert.False(boost.button.interactable);

        Play.Until(() => RoadManager.instance.activeCars.Any(c => c.boosting && c.boostParticle.particleCount > 0), 90);
        // A boosted car moves at speed 50.
        Assert.Equal(50f, RoadManager.instance.activeCars.First(c => c.boosting).moveSpeed);

        // Raising the level-clear event directly removes the pad and its cooldown.
        UIManager.instance.levelClearEvent();
        Assert.False(toggler.abilityCooldown.activeSelf || toggler.abilityActive);
    }

    [Fact]
    public void CameraPansZoomsAndShakesAroundItsParent()
    {
        Play.Load("Game");
        Transform rig = CameraManager.instance.cameraParentGO.transform;
        // A 100-pixel sideways drag moves the rig by 6 along world z.
        Play.Do("wait 1", "drag 640 360 740 360");
        Assert.Equal(6f, rig.position.z, 2);

        Play.Do("scroll 1");
        Assert.Equal(25f, Camera.main.orthographicSize);
        // Each scroll-in step makes the view smaller, and the twelve scroll-out steps below take
        // it past 60.
        Play.Do("scroll 1", "scroll 1", "scroll 1", "scroll 1");
        Assert.InRange(Camera.main.orthographicSize, 15f, 21f);
        for (int i = 0; i < 12; i++) Play.Do("scroll -1");
        Assert.InRange(Camera.main.orthographicSize, 60f, 66f);

        Vector3 shake = Camera.main.transform.position - rig.position;
        Play.Do("wait 2");
        Vector3 later = Camera.main.transform.position - rig.position;
        Assert.NotEqual(shake, later);
        // The idle shake moves the camera around an offset of (0, 100, 0) from the rig and stays
        // within 0.5 of it.
        Assert.True((later - new Vector3(0, 100, 0)).magnitude <= 0.5f);
    }
}
