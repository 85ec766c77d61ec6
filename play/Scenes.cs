// The scenes that the Unity editor would hold, built in code: objects, components and the values
// their inspectors would have. World: x is north, -z is east; crossroads are 30 apart, roads 10 wide,
// lanes 2.5 off the road's middle, and cars keep to their right.
using System.Collections.Generic;
using TMPro;
using TMPro.Examples;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Register binds each scene name to its builder, and each builder creates its scene's objects from
/// nothing; the templates made by Crossroad and Car stay inactive in the fields of the managers and
/// the pool.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Used as bit masks: carMask is 1 &lt;&lt; 8 = 256, PlayerInput's buttonLayerMask is 1
    /// &lt;&lt; 9 = 512, and a car's carLayer is 256 | 1024 = 1280.
    /// </summary>
    public const int CarLayer = 8, ButtonLayer = 9, RoadLayer = 10;
    /// <summary>
    /// Order matters: Crossroad pairs Directions[i] with Turns[i] and casts i to
    /// CarSpawn.CarSpawnPosition, and Host lists sides in this order.
    /// </summary>
    public static readonly TrafficLightDirection[] Directions = { TrafficLightDirection.NORTH, TrafficLightDirection.EAST, TrafficLightDirection.SOUTH, TrafficLightDirection.WEST };
    // The turn of each direction's inbound cars, as CrossroadObject.SpawnCar sets it.
    static readonly float[] Turns = { -90f, 0f, 90f, 180f };

    /// <summary>
    /// The two numbers are captured for the Benchmark03 builder only; null leaves that component's
    /// own values.
    /// </summary>
    public static void Register(int? spawnType = null, int? numberOfNpc = null)
    {
        Engine.AddScene("Menu", BuildMenu);
        Engine.AddScene("Game", BuildGame);
        Engine.AddScene("Benchmark03", () => BuildBenchmark(spawnType, numberOfNpc));
    }

    /// <summary>
    /// Position is local to the parent; with no parent the node is a root and the position is in
    /// world space.
    /// </summary>
    static GameObject Node(string name, Transform parent = null, Vector3 position = default, string tag = "Untagged", int layer = 0)
    {
        var go = new GameObject(name) { tag = tag, layer = layer };
        go.transform.SetParent(parent);
        go.transform.localPosition = position;
        return go;
    }

    // A node on one direction's side of a crossroad, turned like that direction's inbound cars:
    // x is to the cars' right, -z is outward from the crossing.
    static GameObject Side(string name, Transform crossroad, Quaternion turn, float x, float z, string tag = "Untagged", int layer = 0)
    {
        // The offset is turned before placing: for north the turn is -90° about y, so (2.5, 0,
        // -23) lands at (23, 0, 2.5), 23 out to the north (+x) and 2.5 to the west; for east the
        // turn is 0 and it stays at z -23.
        GameObject go = Node(name, crossroad, turn * new Vector3(x, 0, z), tag, layer);
        go.transform.localRotation = turn;
        return go;
    }

    /// <summary>
    /// Left inactive: the object serves as a template held in a prefab field, not as a live part of
    /// the scene.
    /// </summary>
    static GameObject Prefab(string name)
    {
        GameObject go = Node(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Size is in the object's local units, so a parent's scale stretches it, as with the toggler
    /// on its plate.
    /// </summary>
    static BoxCollider Box(GameObject go, Vector3 size)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        return box;
    }

    /// <summary>
    /// The scale sets x and y only; 0 gives a graphic that starts with no size on screen, as the
    /// loading, promotion and game-over graphics do.
    /// </summary>
    static T Ui<T>(string name, Transform canvas, float scale = 1f) where T : Graphic, new()
    {
        T graphic = Node(name, canvas).AddComponent<T>();
        graphic.rectTransform.localScale = new Vector3(scale, scale, 1f);
        return graphic;
    }

    static AudioEngine Audio()
    {
        // Three effect sources on one object; each clip is only a named object, and its name is
        // what a played sound prints.
        AudioEngine audio = Node("AudioEngine").AddComponent<AudioEngine>();
        audio.audioEffectSource = new[] { audio.gameObject.AddComponent<AudioSource>(), audio.gameObject.AddComponent<AudioSource>(), audio.gameObject.AddComponent<AudioSource>() };
        AudioClip Clip(string name) => new AudioClip { name = name };
        audio.afx_carAppear = Clip("carAppear");
        audio.afx_carDisappear = Clip("carDisappear");
        audio.afx_promotion = Clip("promotion");
        audio.afx_levelUp = Clip("levelUp");
        audio.afx_trafficLightOn = Clip("trafficLightOn");
        audio.afx_trafficLightOff = Clip("trafficLightOff");
        audio.afx_powerup = Clip("powerup");
        audio.afx_abilitySelect = Clip("abilitySelect");
        audio.afx_gameover = Clip("gameover");
        return audio;
    }

    static Camera MainCamera(Transform parent, float height, Quaternion turn)
    {
        // The MainCamera tag is what Camera.main finds; its height is along the parent's y.
        Camera cam = Node("Main Camera", parent, new Vector3(0, height, 0), "MainCamera").AddComponent<Camera>();
        // Euler(90, 90, 0) points the camera straight down with its up along +x, so north is up on
        // screen; orthographicSize 30 shows 60 world units from top to bottom.
        cam.transform.localRotation = turn;
        cam.orthographicSize = 30f;
        return cam;
    }

    static MenuButton MenuButton(string name, Transform canvas, MenuButton.ButtonType type, Image loading)
    {
        MenuButton menuButton = Ui<Image>(name, canvas).gameObject.AddComponent<MenuButton>();
        menuButton.buttonType = type;
        menuButton.loadingScreenImage = loading;
        // Push is wired as the onClick listener, so Host's press reaches the button's handler
        // through Button.onClick.
        menuButton.gameObject.AddComponent<Button>().onClick.AddListener(menuButton.Push);
        return menuButton;
    }

    // A crossroad: per direction a spawn on the inbound lane, an exit on the outbound lane at the
    // tile's edge and, in the game, a light before the crossing, its toggler beside the road and a
    // boost pad on the lane. Spawns lie far enough out that three cars queue behind a red light.
    static CrossroadObject Crossroad(bool withLights)
    {
        // Named by kind; the menu version gets no lights, togglers or pads and is marked
        // inMainMenu.
        CrossroadObject crossroad = Prefab(withLights ? "Crossroad" : "MenuCrossroad").AddComponent<CrossroadObject>();
        Transform root = crossroad.transform;
        crossroad.inMainMenu = !withLights;
        crossroad.carMask = 1 << CarLayer;
        var trees = new List<TreeHandler>();
        for (int i = 0; i < 4; i++)
        {
            Quaternion turn = Quaternion.Euler(0, Turns[i], 0);
            // The spawn lies on the inbound lane, 2.5 to the cars' right and 23 out; the exit sits
            // on the opposite lane 15 out, half the 30 between crossroads, so it lies on the
            // tile's edge.
            GameObject spawn = Side("CarSpawn" + Directions[i], root, turn, 2.5f, -23f);
            spawn.AddComponent<CarSpawn>().carSpawnPosition = (CarSpawn.CarSpawnPosition)i;
            GameObject exit = Side("CarExit" + Directions[i], root, turn, -2.5f, -15f, "CarExit", RoadLayer);
            exit.AddComponent<CarExit>();
            // The exit box is 4 wide, just under the 5-wide lane, 2 high and 1 deep.
            Box(exit, new Vector3(4f, 2f, 1f));

            // At (-11, -11), left of the inbound road and outward: the corner between this side's
            // road and the next side's in Directions order; each handler holds two trees that
            // start inactive.
            TreeHandler treeHandler = Side("Trees" + i, root, turn, -11f, -11f).AddComponent<TreeHandler>();
            treeHandler.trees = new Transform[2];
            for (int t = 0; t < 2; t++)
            {
                treeHandler.trees[t] = Node("Tree", treeHandler.transform).transform;
                treeHandler.trees[t].gameObject.SetActive(false);
            }
            trees.Add(treeHandler);

            TrafficLightCollider light = null;
            if (withLights)
            {
                // The light sits on the inbound lane 6 out, just outside the 10-wide crossing; its
                // box starts disabled.
                light = Side("TrafficLight" + Directions[i], root, turn, 2.5f, -6f, "TrafficLightCollider", RoadLayer).AddComponent<TrafficLightCollider>();
                light.trafficLightDirection = Directions[i];
                light.boxCollider = Box(light.gameObject, new Vector3(4f, 2f, 1f));
                light.boxCollider.enabled = false;
                light.buttonMeshRenderer = light.gameObject.AddComponent<MeshRenderer>();
                // On is red, off is a green.
                light.onColor = Color.red;
                light.offColor = new Color(0.2f, 0.8f, 0.2f);
                light.haloOnColor = Color.red;
                light.haloOffColor = new Color(0.2f, 0.8f, 0.2f);
                light.haloGO = Node("Halo", light.transform);
                light.halo = light.haloGO.AddComponent<Light>();

                // The plate stands 9 to the cars' right, beyond the road's edge at 5, and 9 out;
                // the extra 90° about x lays it flat, and its 10, 10, 1 scale makes the toggler's
                // 0.5 by 0.5 by 0.2 box 5 by 5 across and 0.2 thick.
                GameObject plate = Side("TogglerPlate" + Directions[i], root, turn, 9f, -9f);
                plate.transform.localRotation = turn * Quaternion.Euler(90f, 0, 0);
                plate.transform.localScale = new Vector3(10f, 10f, 1f);
                // On ButtonLayer, which in these scenes only togglers use.
                TrafficLightToggler toggler = Node("Toggler", plate.transform, Vector3.zero, "Untagged", ButtonLayer).AddComponent<TrafficLightToggler>();
                Box(toggler.gameObject, new Vector3(0.5f, 0.5f, 0.2f));
                toggler.crossroadObject = crossroad;
                toggler.trafficLightDirection = Directions[i];
                toggler.abilitySelector = Node("AbilitySelector", toggler.transform);
                toggler.abilitySelector.SetActive(false);
                // The boost pad lies on the inbound lane 12 out, between the spawn at 23 and the
                // light at 6; it starts inactive, and Host lists the active ones as pads.
                toggler.abilityCooldown = Side("BoostPad" + Directions[i], root, turn, 2.5f, -12f, "Ability", RoadLayer);
                Box(toggler.abilityCooldown, new Vector3(4f, 2f, 1f));
                toggler.abilityCooldown.SetActive(false);
                light.trafficLightToggler = toggler;
            }

            // WEST takes the default branch; in the menu version light is null for every side.
            switch (Directions[i])
            {
                case TrafficLightDirection.NORTH: crossroad.carSpawnNorth = spawn.transform; crossroad.carExitNorth = exit; crossroad.trafficLightColliderNorth = light; break;
                case TrafficLightDirection.EAST: crossroad.carSpawnEast = spawn.transform; crossroad.carExitEast = exit; crossroad.trafficLightColliderEast = light; break;
                case TrafficLightDirection.SOUTH: crossroad.carSpawnSouth = spawn.transform; crossroad.carExitSouth = exit; crossroad.trafficLightColliderSouth = light; break;
                default: crossroad.carSpawnWest = spawn.transform; crossroad.carExitWest = exit; crossroad.trafficLightColliderWest = light; break;
            }
        }
        crossroad.treehandlers = trees.ToArray();
        return crossroad;
    }

    static CarObject Car()
    {
        CarObject car = Prefab("Car").AddComponent<CarObject>();
        car.tag = "Car";
        car.gameObject.layer = CarLayer;
        // The car box is 3 wide, 1 high and 4 long, so frontCollisionStart, 2.6 ahead of the
        // centre, sits 0.6 past the front face.
        Box(car.gameObject, new Vector3(3f, 1f, 4f));
        car.model = Node("model", car.transform).transform;
        car.model.gameObject.AddComponent<MeshRenderer>();
        car.frontCollisionStart = Node("frontCollisionStart", car.transform, new Vector3(0, 0, 2.6f)).transform;
        car.boostParticle = Node("BoostParticle", car.transform).AddComponent<ParticleSystem>();
        // Cars look for cars and for the road-layer exits, lights and pads: 256 | 1024 = 1280.
        car.carLayer = (1 << CarLayer) | (1 << RoadLayer);
        car.reactionTimeMin = 0.1f;
        car.reactionTimeMax = 0.4f;
        return car;
    }

    static void BuildMenu()
    {
        // mainMenu true is what Host checks to leave out the red-light and boost lines.
        Node("GameManager").AddComponent<GameManager>().mainMenu = true;
        RoadManager roads = Node("RoadManager").AddComponent<RoadManager>();
        roads.menuCrossRoadPrefab = Crossroad(false);
        Audio();
        Transform canvas = Node("Canvas").transform;
        MainMenuHandler handler = Node("MainMenuHandler").AddComponent<MainMenuHandler>();
        handler.loadingImage = Ui<Image>("LoadingImage", canvas, 0f);
        MenuButton("StartButton", canvas, global::MenuButton.ButtonType.start, handler.loadingImage);
        MenuButton("ExitButton", canvas, global::MenuButton.ButtonType.exit, handler.loadingImage);
        GameObject pivot = Node("CameraPivot");
        // The camera rides this pivot, which gets a RotateAround with speed 3.
        pivot.AddComponent<RotateAround>().rotatespeed = 3f;
        // Same downward view as the game, but orthographicSize 60 shows 120 world units top to
        // bottom, twice the game's span.
        MainCamera(pivot.transform, 100f, Quaternion.Euler(90f, 90f, 0f)).orthographicSize = 60f;
        // Host's press builds its PointerEventData from EventSystem.current, which this component
        // sets.
        Node("EventSystem").AddComponent<EventSystem>();
    }

    static void BuildGame()
    {
        Node("GameManager").AddComponent<GameManager>();
        RoadManager roads = Node("RoadManager").AddComponent<RoadManager>();
        // The game scene gets both templates; maxRedLights 3 is the maximum Host prints after the
        // red lights left.
        roads.crossroadPrefab = Crossroad(true);
        roads.menuCrossRoadPrefab = Crossroad(false);
        roads.maxRedLights = 3;
        CarPool pool = Node("CarPool").AddComponent<CarPool>();
        // The pool holds 60 copies of one car template.
        pool.objectsToPool = new[] { Car() };
        pool.amountToPool = 60;

        Transform canvas = Node("Canvas").transform;
        UIManager ui = Node("UIManager").AddComponent<UIManager>();
        ui.timeLeftText = Ui<TextMeshProUGUI>("TimeLeftText", canvas);
        ui.levelText = Ui<TextMeshProUGUI>("LevelText", canvas);
        ui.rankText = Ui<TextMeshProUGUI>("RankText", canvas);
        ui.redLightsLeftText = Ui<TextMeshProUGUI>("RedLightsLeftText", canvas);
        ui.jamMeterFill = Ui<Image>("JamMeterFill", canvas);
        ui.jamMeterFill.fillAmount = 0f;
        ui.levelClearFeedbackText = Ui<TextMeshProUGUI>("LevelClearText", canvas, 0f);
        ui.levelClearMessages = new List<string> { "Level clear!", "Total gridlock!", "Nothing moves!" };
        ui.promotionImageBG = Ui<Image>("PromotionBG", canvas, 0f);
        ui.promotionText = Ui<TextMeshProUGUI>("PromotionText", canvas, 0f);
        ui.gameOverBGImage = Ui<Image>("GameOverBG", canvas, 0f);
        ui.gameOverText = Ui<TextMeshProUGUI>("GameOverText", canvas, 0f);
        ui.gameOverText.text = "Game Over";
        Image loading = Ui<Image>("LoadingImage", canvas, 0f);
        // The main menu button gets its own loading image and starts both scaled to 0 and
        // inactive.
        ui.mainmenuButtonGO = MenuButton("MainMenuButton", canvas, global::MenuButton.ButtonType.mainmenu, loading).gameObject;
        ui.mainMenuButtonRect = (RectTransform)ui.mainmenuButtonGO.transform;
        ui.mainMenuButtonRect.localScale = new Vector3(0f, 0f, 1f);
        ui.mainmenuButtonGO.SetActive(false);

        Audio();
        AbilityManager abilities = Node("AbilityManager").AddComponent<AbilityManager>();
        // The boost button starts not interactable with its cooldown full at 10, unlocks at rank 2
        // and shares its cooldown image with AbilityManager; Host's press finds it by abilityType
        // boost.
        AbilityButton boost = Ui<Image>("BoostButton", canvas).gameObject.AddComponent<AbilityButton>();
        boost.button = boost.gameObject.AddComponent<Button>();
        boost.button.interactable = false;
        boost.button.onClick.AddListener(boost.Push);
        boost.abilityType = AbilityType.boost;
        boost.unlockedAtRank = 2;
        boost.currentCooldown = boost.maxCooldown = 10f;
        boost.cooldownImg = abilities.boostCooldownImage = Ui<Image>("BoostCooldown", canvas);
        boost.arrowImg = Ui<Image>("BoostArrow", canvas, 0f);
        boost.unlockText = Ui<TextMeshProUGUI>("BoostUnlockText", canvas);
        boost.unlockText.text = "Unlocks at rank 2";
        abilities.boostButton = boost.button;

        // The mask 1 << 9 = 512 covers the layer that only togglers are on.
        Node("PlayerInput").AddComponent<PlayerInput>().buttonLayerMask = 1 << ButtonLayer;
        GameObject rig = Node("CameraParent");
        // Same downward view as the menu with the default size 30; CameraManager gets the rig, the
        // camera and a scroll step of 5.
        Camera cam = MainCamera(rig.transform, 100f, Quaternion.Euler(90f, 90f, 0f));
        CameraManager cameraManager = cam.gameObject.AddComponent<CameraManager>();
        cameraManager.cameraParentGO = rig;
        cameraManager.cam = cam;
        cameraManager.scrollDistanceIncrement = 5f;
        Node("EventSystem").AddComponent<EventSystem>();
    }

    static void BuildBenchmark(int? spawnType, int? numberOfNpc)
    {
        // The benchmark camera is a root 10 up with no turn, so it looks along +z, and keeps size
        // 30.
        MainCamera(null, 10f, Quaternion.identity);
        Benchmark03 benchmark = Node("Benchmark03").AddComponent<Benchmark03>();
        // A missing argument keeps the Benchmark03 component's own value.
        benchmark.SpawnType = spawnType ?? benchmark.SpawnType;
        benchmark.NumberOfNPC = numberOfNpc ?? benchmark.NumberOfNPC;
        // The font and its material are named so Host's textmesh lines can print them.
        benchmark.TheFont = new Font { name = "LiberationSans", material = new Material { name = "LiberationSans Material" } };
    }
}
