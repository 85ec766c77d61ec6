/*
 * Checks the Menu scene. The background city grows from one crossroad into a joined grid with
 * trees and no cars, Start opens a loading screen once and loads Game, Exit quits, and the camera
 * view turns. The Benchmark03 scene is also checked with both label kinds, and its scene
 * registration is put back to the default afterwards.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MenuCityGrowsJoinedCrossroadsWithTreesAndNoCars()
    {
        Play.Load("Menu");
        Assert.Single(RoadManager.instance.crossroadObjects);
        Play.Do("wait 17");
        var crossroads = RoadManager.instance.crossroadObjects;
        Assert.InRange(crossroads.Count, 20, 31);
        foreach (CrossroadObject a in crossroads)
        {
            // For each pair of crossroads 30 units apart along direction d, both of the facing
            // spawn points must be off.
            foreach (CrossroadObject b in crossroads)
                foreach (TrafficLightDirection d in Scenes.Directions)
                    if (b.crossroadNodePosition == a.crossroadNodePosition + RoadManager.instance.DirectionToVectorDir(d) * 30f)
                        Assert.False(Host.Spawn(a, d).gameObject.activeSelf || Host.Spawn(b, RoadManager.instance.GetOppositeDir(d)).gameObject.activeSelf);
            // Completed crossroads show all 8 trees, and others show none.
            Assert.Equal(a.completed ? 8 : 0, a.treehandlers.Sum(h => h.trees.Count(t => t.gameObject.activeSelf)));
        }
        Assert.Empty(RoadManager.instance.activeCars);
    }

    [Fact]
    public void StartGrowsTheLoadingImageAndLoadsTheGameOnce()
    {
        Play.Load("Menu");
        string printed = Play.Do("press start", "wait 0.1", "press start");
        // Splitting on the phrase yields one more piece than it has matches, so the second press
        // must not open the screen again.
        Assert.Equal(1, printed.Split("open loading screen").Length - 1);
        Assert.Contains("sound: trafficLightOn", printed);
        Assert.True(MainMenuHandler.instance.loadingImage.rectTransform.localScale.y > 0.2f);
        Play.Do("wait 1");
        Assert.Equal("Game", Engine.sceneName);
    }

    [Fact]
    public void ExitQuitsTheApplication()
    {
        Play.Load("Menu");
        // The exit command makes Host.Run return false, and Engine.quit records the quit.
        Assert.False(Host.Run("press exit", System.IO.TextWriter.Null));
        Assert.True(Engine.quit);
    }

    [Fact]
    public void MenuViewTurns()
    {
        Play.Load("Menu");
        Vector3 before = Camera.main.transform.TransformDirection(Vector3.up);
        Play.Do("wait 5");
        // The camera's up direction in world space has to move by more than 0.1 over 5 s.
        Assert.True((Camera.main.transform.TransformDirection(Vector3.up) - before).magnitude > 0.1f);
    }

    [Fact]
    public void BenchmarkSpawnsYellowLabelsOfEitherKind()
    {
        try
        {
            Play.Load("Benchmark03");
            TextMeshPro[] labels = Object.FindObjectsOfType<TextMeshPro>();
            Assert.Equal(12, labels.Length);
            Assert.All(labels, l => Assert.True(l.text == "@" && l.fontSize == 96 && l.color.r == 1 && l.color.g == 1 && l.color.b == 0));

            // Scenes.Register(1, 5) makes Benchmark03 build 5 TextMesh labels instead of 12
            // TextMeshPro ones. The finally block restores the default for the tests that follow.
            Scenes.Register(1, 5);
            Play.Load("Benchmark03");
            TextMesh[] meshes = Object.FindObjectsOfType<TextMesh>();
            Assert.Equal(5, meshes.Length);
            Assert.Empty(Object.FindObjectsOfType<TextMeshPro>());
            Assert.All(meshes, m => Assert.True(m.text == "@" && m.fontSize == 96 && m.font.material == m.GetComponent<Renderer>().sharedMaterial));
        }
        finally { Scenes.Register(); }
    }
}
