// Unity's part of the game: runs frames and turns the player's commands into the mouse, the
// EventSystem's button presses and a report of what the screen would show.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Crossroad sides; Host.Light and Host.Spawn resolve NONE, like WEST, to the west fields.
/// </summary>
public static class Host
{
    /// <summary>
    /// Parses with the invariant culture, so "0.5" reads the same under any locale; a missing word
    /// or a non-number throws, and nothing here catches it.
    /// </summary>
    static float Number(string[] words, int i) => float.Parse(words[i], CultureInfo.InvariantCulture);

    public static void Wait(float seconds)
    {
        // Runs 60 frames per second of game time, rounded: wait 0.5 gives 30 frames, wait 0.01
        // gives 1, and zero or less gives none; it stops early once Engine.quit is set.
        for (int i = 0; i < (int)Math.Round(seconds * 60) && !Engine.quit; i++) Engine.Frame();
    }

    static void Mouse(float x, float y) { Input.mousePosition = new Vector3(x, y, 0); }

    /// <summary>
    /// One frame with the button held, then one with it released, so a script sees the press and
    /// the release in separate frames.
    /// </summary>
    static void Click(int button, float x, float y)
    {
        Mouse(x, y);
        Input.SetButton(button, true);
        Engine.Frame();
        Input.SetButton(button, false);
        Engine.Frame();
    }

    // Runs one command; false when the program should end.
    public static bool Run(string line, TextWriter output)
    {
        // A blank line yields no words, runs no frame and keeps the program going.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return true;
        switch (w[0])
        {
            case "quit": return false;
            case "wait": Wait(Number(w, 1)); break;
            case "click": Click(0, Number(w, 1), Number(w, 2)); break;
            case "rclick": Click(1, Number(w, 1), Number(w, 2)); break;
            case "move": Mouse(Number(w, 1), Number(w, 2)); Engine.Frame(); break;
            // Holds the right button (1) and walks from the start point to the end point in eleven
            // steps, one frame each: drag 0 0 100 50 visits 0,0, then 10,5 and so on to 100,50,
            // then releases in one more frame.
            case "drag":
                Mouse(Number(w, 1), Number(w, 2));
                Input.SetButton(1, true);
                for (int i = 0; i <= 10; i++)
                {
                    Mouse(Number(w, 1) + (Number(w, 3) - Number(w, 1)) * i / 10, Number(w, 2) + (Number(w, 4) - Number(w, 2)) * i / 10);
                    Engine.Frame();
                }
                Input.SetButton(1, false);
                Engine.Frame();
                break;
            // The wheel gets a tenth of the argument: scroll -3 sets -0.3 before the frame.
            case "scroll": Input.scrollWheel = Number(w, 1) * 0.1f; Engine.Frame(); break;
            case "press": Press(w[1], output); break;
            case "show": Show(output); break;
            default: output.WriteLine("unknown command: " + line); break;
        }
        // A frame that set Engine.quit ends the program just as quit does.
        return !Engine.quit;
    }

    // What the EventSystem delivers to a button under the pointer: enter, click, then onClick.
    static void Press(string name, TextWriter output)
    {
        // Matches the enum value's name exactly, such as start or boost, first among MenuButtons,
        // then among AbilityButtons; the first match wins.
        Behaviour target = Object.FindObjectsOfType<MenuButton>().FirstOrDefault(b => b.buttonType.ToString() == name)
            ?? (Behaviour)Object.FindObjectsOfType<AbilityButton>().FirstOrDefault(b => b.abilityType.ToString() == name);
        Button button = target?.GetComponent<Button>();
        // No match, no Button component or a disabled button only prints a line and runs no frame.
        if (button == null || !button.interactable)
        {
            output.WriteLine("no button to press: " + name);
            return;
        }
        // Delivers in pointer order: enter, then click, each only if the script implements that
        // handler, then the Button's listeners, then one frame for the game to react.
        var data = new PointerEventData(EventSystem.current);
        (target as IPointerEnterHandler)?.OnPointerEnter(data);
        (target as IPointerClickHandler)?.OnPointerClick(data);
        button.onClick.Invoke();
        Engine.Frame();
    }

    /// <summary>
    /// First letters of the passing directions in Directions order: north and west gives "NW", none
    /// gives "".
    /// </summary>
    static string Sides(Func<TrafficLightDirection, bool> test) =>
        string.Concat(Scenes.Directions.Where(test).Select(d => d.ToString()[0]));

    /// <summary>
    /// NONE, like any value other than NORTH, EAST or SOUTH, falls through to the west field; Spawn
    /// below does the same.
    /// </summary>
    public static TrafficLightCollider Light(CrossroadObject c, TrafficLightDirection d) =>
        d == TrafficLightDirection.NORTH ? c.trafficLightColliderNorth : d == TrafficLightDirection.EAST ? c.trafficLightColliderEast
        : d == TrafficLightDirection.SOUTH ? c.trafficLightColliderSouth : c.trafficLightColliderWest;

    public static Transform Spawn(CrossroadObject c, TrafficLightDirection d) =>
        d == TrafficLightDirection.NORTH ? c.carSpawnNorth : d == TrafficLightDirection.EAST ? c.carSpawnEast
        : d == TrafficLightDirection.SOUTH ? c.carSpawnSouth : c.carSpawnWest;

    // Where a toggler is on screen, for `click` and `move`.
    public static Vector3 TogglerOnScreen(CrossroadObject c, TrafficLightDirection d) =>
        Camera.main.WorldToScreenPoint(Light(c, d).trafficLightToggler.transform.position);

    public static void Show(TextWriter o)
    {
        o.WriteLine($"scene {Engine.sceneName} at {Time.time:0.00} s");
        // Disabled TMP texts are skipped; newlines print as \n so each text keeps to one report
        // line.
        foreach (TMP_Text t in Object.FindObjectsOfType<TMP_Text>().Where(t => t.enabled))
            o.WriteLine($"text {t.name}: \"{t.text?.Replace("\n", "\\n")}\" at {t.transform.localPosition.x:0} scale {t.transform.localScale.x:0.##} size {t.fontSize} color {t.color}");
        foreach (TextMesh t in Object.FindObjectsOfType<TextMesh>())
            o.WriteLine($"textmesh {t.name}: \"{t.text}\" size {t.fontSize} color {t.color} font {t.font?.name} material {t.GetComponent<Renderer>().sharedMaterial?.name}");
        foreach (Image i in Object.FindObjectsOfType<Image>())
            o.WriteLine($"image {i.name}: fill {i.fillAmount:0.00} scale {i.transform.localScale.x:0.##}");
        // BuildBenchmark makes no GameManager or RoadManager, so that scene's report ends after
        // texts and images.
        if (Engine.sceneName == "Benchmark03") return;
        if (!GameManager.instance.mainMenu)
            o.WriteLine($"red lights {RoadManager.instance.redLightsLeft}/{RoadManager.instance.maxRedLights}, level {GameManager.instance.level}, timer {(GameManager.instance.timerOn ? "on" : "off")}{(GameManager.instance.gameOver ? ", game over" : "")}");
        var cars = RoadManager.instance.activeCars;
        o.WriteLine($"cars active {cars.Count} stationary {cars.Count(c => !c.isMoving)} boosting {cars.Count(c => c.boosting)} cleared {GameManager.instance.carsCleared}");
        foreach (CarObject car in cars) o.WriteLine($"  car {car.movingDirection} at {car.transform.position} moving {car.isMoving}");
        foreach (CrossroadObject c in RoadManager.instance.crossroadObjects)
        {
            // Menu crossroads have no colliders, so their lights and pads print as empty brackets.
            string lights = Sides(d => Light(c, d) != null && Light(c, d).on);
            string pads = Sides(d => Light(c, d) != null && Light(c, d).trafficLightToggler.abilityCooldown.activeSelf);
            int trees = c.treehandlers.Sum(h => h.trees.Count(t => t.gameObject.activeSelf));
            o.Write($"crossroad at {c.crossroadNodePosition} scale {c.transform.localScale.x:0.##} open {Sides(d => Spawn(c, d).gameObject.activeSelf)} lights [{lights}] pads [{pads}] trees {trees}");
            // Crossroad sets all four colliders or none, so north alone decides; a * marks a
            // toggler whose ability selector is active.
            if (c.trafficLightColliderNorth != null)
                foreach (TrafficLightDirection d in Scenes.Directions)
                {
                    Vector3 p = TogglerOnScreen(c, d);
                    o.Write($" {d.ToString()[0]}@{p.x:0},{p.y:0}{(Light(c, d).trafficLightToggler.abilitySelector.activeSelf ? "*" : "")}");
                }
            o.WriteLine();
        }
        Camera cam = Camera.main;
        o.WriteLine($"camera at {cam.transform.position} size {cam.orthographicSize}, screen up {cam.transform.TransformDirection(Vector3.up)}");
        // A negative cooldown prints as 0.0; only the game scene makes an AbilityManager.
        if (AbilityManager.instance != null && !GameManager.instance.mainMenu)
        {
            AbilityButton boost = AbilityManager.instance.boostButton.GetComponent<AbilityButton>();
            o.WriteLine($"boost {(boost.unlocked ? "unlocked" : "locked")}, cooldown {Math.Max(0, boost.currentCooldown):0.0}, {(boost.button.interactable ? "interactable" : "not interactable")}{(AbilityManager.instance.abilityActive ? ", selecting" : "")}");
        }
    }
}
