/*
 * Runs one crossroad. It grows into view, then allows spawning, picks random open sides for new
 * cars and new road links, and toggles the red light on each side. Each of the four sides has a
 * spawn point, an exit object and a traffic light collider. roadConnections marks sides joined to
 * another road, whose spawn and exit are hidden, and trafficLights tracks which red lights are on.
 * RoadManager supplies the count of red lights left and CarPool supplies cars. GameManager and
 * UIManager events stop spawning on game over and clear the light flags when a level clears.
 */
using UnityEngine;
using DG.Tweening;

public class CrossroadObject : MonoBehaviour
{
    public bool inMainMenu;
    public LayerMask carMask;
    /// <summary>
    /// Set once by MarkCompleted, which then returns early, so each tree handler pops up its trees
    /// only once.
    /// </summary>
    public bool completed;
    public CarObject carObjectPrefab;
    private RoadConnections roadConnections;
    private TrafficLights trafficLights;
    public Vector3 crossroadNodePosition;
    public TreeHandler[] treehandlers;
    public GameObject carExitNorth;
    public GameObject carExitEast;
    public GameObject carExitSouth;
    public GameObject carExitWest;
    public Transform carSpawnNorth;
    public Transform carSpawnEast;
    public Transform carSpawnSouth;
    public Transform carSpawnWest;
    public TrafficLightCollider trafficLightColliderNorth;
    public TrafficLightCollider trafficLightColliderEast;
    public TrafficLightCollider trafficLightColliderSouth;
    public TrafficLightCollider trafficLightColliderWest;
    /// <summary>
    /// Stays false until the grow tween from Initialize ends, and turns false again on game over.
    /// canSpawn refuses while it is false.
    /// </summary>
    public bool canStartSpawning;
    /// <summary>
    /// These four flags are set by ActivateBoostOnDirection and are never cleared in this class.
    /// </summary>
    public bool northBoostOn;
    public bool eastBoostOn;
    public bool southBoostOn;
    public bool westBoostOn;
    public bool gameOver;

    void Awake()
    {
        // Starts at zero scale so Initialize can grow it to full size with a bounce.
        transform.localScale = Vector3.zero;
    }

    void Start()
    {
        // In the main menu the crossroad subscribes to neither event.
        if (!GameManager.instance.mainMenu)
        {
            UIManager.instance.levelClearEvent += OnLevelCleared;
            GameManager.instance.gameOverEvent += GameOver;
        }
    }

    public void ActivateBoostOnDirection(TrafficLightDirection dir)
    {
        switch (dir)
        {
            case TrafficLightDirection.NORTH:
                northBoostOn = true;
                break;
            case TrafficLightDirection.EAST:
                eastBoostOn = true;
                break;
            case TrafficLightDirection.SOUTH:
                southBoostOn = true;
                break;
            case TrafficLightDirection.WEST:
                westBoostOn = true;
                break;
        }
    }

    /// <summary>
    /// Only stops new spawns; cars already on the road are not touched here.
    /// </summary>
    void GameOver()
    {
        gameOver = true;
        canStartSpawning = false;
    }

    void CanStartSpawning()
    {
        if (!GameManager.instance.mainMenu)
        {
            canStartSpawning = true;
        }
        // levelChangeInProgress is cleared even in the main menu, where spawning stays off.
        GameManager.instance.levelChangeInProgress = false;
    }

    public void MarkCompleted()
    {
        if (completed)
        {
            return;
        }
        for (int i = 0; i < treehandlers.Length; i++)
        {
            treehandlers[i].PopupTrees();
        }
        completed = true;
    }

    void OnLevelCleared()
    {
        // Only the tracked flags are reset, so the next toggle on each side counts as switching a
        // light on.
        trafficLights.northIsOn = false;
        trafficLights.westIsOn = false;
        trafficLights.southIsOn = false;
        trafficLights.eastIsOn = false;
    }

    /// <summary>
    /// Draws sides at random until it finds one not yet connected; Random.Range(1, 5) yields 1 to
    /// 4. It needs at least one open side, as hasOpenConnections reports, or the loop keeps
    /// drawing.
    /// </summary>
    public TrafficLightDirection GetOpenDirection()
    {
        TrafficLightDirection direction = TrafficLightDirection.NONE;
        while (direction == TrafficLightDirection.NONE)
        {
            switch (Random.Range(1, 5))
            {
                case 1:
                    if (!roadConnections.north)
                    {
                        direction = TrafficLightDirection.NORTH;
                    }
                    break;
                case 2:
                    if (!roadConnections.east)
                    {
                        direction = TrafficLightDirection.EAST;
                    }
                    break;
                case 3:
                    if (!roadConnections.south)
                    {
                        direction = TrafficLightDirection.SOUTH;
                    }
                    break;
                case 4:
                    if (!roadConnections.west)
                    {
                        direction = TrafficLightDirection.WEST;
                    }
                    break;
            }
        }
        return direction;
    }

    /// <summary>
    /// Resets every side to open with its light off, then scales up over half a second.
    /// CanStartSpawning runs when that tween finishes.
    /// </summary>
    public void Initialize(Vector3 nodePosition, int id)
    {
        crossroadNodePosition = nodePosition;
        roadConnections.north = false;
        roadConnections.east = false;
        roadConnections.south = false;
        roadConnections.west = false;
        trafficLights.northIsOn = false;
        trafficLights.eastIsOn = false;
        trafficLights.southIsOn = false;
        trafficLights.westIsOn = false;
        transform.DOScale(1f, 0.5f).SetEase(Ease.OutBounce).OnComplete(CanStartSpawning);
    }

    /// <summary>
    /// All four sides follow one pattern. Switching a light on needs RoadManager.redLightsLeft
    /// above zero; otherwise the counter text shakes and nothing changes. Switching off always
    /// works. Both play their sound on source index 2, and the counter itself is not changed here.
    /// </summary>
    public void ToggleTrafficLight(TrafficLightDirection trafficLightDirection)
    {
        switch (trafficLightDirection)
        {
            case TrafficLightDirection.NORTH:
                if (!trafficLights.northIsOn)
                {
                    if (RoadManager.instance.redLightsLeft > 0)
                    {
                        trafficLightColliderNorth.ToggleOn();
                        trafficLights.northIsOn = true;
                        AudioEngine.GetInstance().PlayAudioEffect(2, AudioEngine.GetInstance().afx_trafficLightOn);
                    }
                    else
                    {
                        UIManager.instance.ShakeRedLightsLeftText();
                    }
                }
                else if (trafficLights.northIsOn)
                {
                    trafficLightColliderNorth.ToggleOff();
                    trafficLights.northIsOn = false;
                    AudioEngine.GetInstance().PlayAudioEffect(2, AudioEngine.GetInstance().afx_trafficLightOff);
                }
                break;
            case TrafficLightDirection.EAST:
                if (!trafficLights.eastIsOn)
                {
                    if (RoadManager.instance.redLightsLeft > 0)
                    {
                        trafficLightColliderEast.ToggleOn();
                        trafficLights.eastIsOn = true;
                        AudioEngine.GetInstance().PlayAudioEffect(2, AudioEngine.GetInstance().afx_trafficLightOn);
                    }
                    else
                    {
                        UIManager.instance.ShakeRedLightsLeftText();
                    }
                }
                else if (trafficLights.eastIsOn)
                {
                    trafficLightColliderEast.ToggleOff();
                    trafficLights.eastIsOn = false;
                    AudioEngine.GetInstance().PlayAudioEffect(2, AudioEngine.GetInstance().afx_trafficLightOff);
                }
                break;
            case TrafficLightDirection.SOUTH:
                if (!trafficLights.southIsOn)
                {
                    if (RoadManager.instance.redLightsLeft > 0)
                    {
                        trafficLightColliderSouth.ToggleOn();
                        trafficLights.southIsOn = true;
                        AudioEngine.GetInstance().PlayAudioEffect(2, AudioEngine.GetInstance().afx_trafficLightOn);
                    }
                    else
                    {
                        UIManager.instance.ShakeRedLightsLeftText();
                    }
                }
                else if (trafficLights.southIsOn)
                {
                    trafficLightColliderSouth.ToggleOff();
                    trafficLights.southIsOn = false;
                    AudioEngine.GetInstance().PlayAudioEffect(2, AudioEngine.GetInstance().afx_trafficLightOff);
                }
                break;
            case TrafficLightDirection.WEST:
                if (!trafficLights.westIsOn)
                {
                    if (RoadManager.instance.redLightsLeft > 0)
                    {
                        trafficLightColliderWest.ToggleOn();
                        trafficLights.westIsOn = true;
                        AudioEngine.GetInstance().PlayAudioEffect(2, AudioEngine.GetInstance().afx_trafficLightOn);
                    }
                    else
                    {
                        UIManager.instance.ShakeRedLightsLeftText();
                    }
                }
                else if (trafficLights.westIsOn)
                {
                    trafficLightColliderWest.ToggleOff();
                    AudioEngine.GetInstance().PlayAudioEffect(2, AudioEngine.GetInstance().afx_trafficLightOff);
                    trafficLights.westIsOn = false;
                }
                break;
        }
    }

    /// <summary>
    /// Marks a side as joined and hides its spawn point and exit. After this, SpawnCar skips that
    /// side and GetOpenDirection will not pick it.
    /// </summary>
    public void CloseConnection(TrafficLightDirection direction)
    {
        switch (direction)
        {
            case TrafficLightDirection.NORTH:
                roadConnections.north = true;
                carSpawnNorth.gameObject.SetActive(false);
                carExitNorth.SetActive(false);
                break;
            case TrafficLightDirection.EAST:
                roadConnections.east = true;
                carSpawnEast.gameObject.SetActive(false);
                carExitEast.SetActive(false);
                break;
            case TrafficLightDirection.SOUTH:
                roadConnections.south = true;
                carSpawnSouth.gameObject.SetActive(false);
                carExitSouth.SetActive(false);
                break;
            case TrafficLightDirection.WEST:
                roadConnections.west = true;
                carSpawnWest.gameObject.SetActive(false);
                carExitWest.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Tries one random side per call. If that side is connected or its spawn box is blocked, no
    /// car appears and no other side is tried. Example: a draw of 3 with south connected returns
    /// without spawning.
    /// </summary>
    public void SpawnCar()
    {
        switch (Random.Range(1, 5))
        {
            case 1:
                if (!roadConnections.north && canSpawn(carSpawnNorth))
                {
                    if (carSpawnNorth == null)
                    {
                        break;
                    }
                    // Each side has a fixed rotation about y (north -90, east 0, south 90, west
                    // 180), which sets the forward that CarObject.Move drives along.
                    Quaternion rotation = Quaternion.Euler(0f, -90f, 0f);
                    // canSpawn has just checked that the pool has a free car, so the same first
                    // inactive car is returned here.
                    CarObject car = CarPool.instance.GetPooledObject();
                    car.transform.position = carSpawnNorth.position;
                    car.transform.rotation = rotation;
                    // The car is placed and turned first; then Initialize registers it with
                    // RoadManager and scales it up from zero.
                    car.gameObject.SetActive(true);
                    car.Initialize(TrafficLightDirection.NORTH);
                }
                break;
            case 2:
                if (!roadConnections.east && canSpawn(carSpawnEast))
                {
                    if (carSpawnEast == null)
                    {
                        break;
                    }
                    Quaternion rotation = Quaternion.Euler(0f, 0f, 0f);
                    CarObject car = CarPool.instance.GetPooledObject();
                    car.transform.position = carSpawnEast.position;
                    car.transform.rotation = rotation;
                    car.gameObject.SetActive(true);
                    car.Initialize(TrafficLightDirection.EAST);
                }
                break;
            case 3:
                if (!roadConnections.south && canSpawn(carSpawnSouth))
                {
                    if (carSpawnSouth == null)
                    {
                        break;
                    }
                    Quaternion rotation = Quaternion.Euler(0f, 90f, 0f);
                    CarObject car = CarPool.instance.GetPooledObject();
                    car.transform.position = carSpawnSouth.position;
                    car.transform.rotation = rotation;
                    car.gameObject.SetActive(true);
                    car.Initialize(TrafficLightDirection.SOUTH);
                }
                break;
            case 4:
                if (!roadConnections.west && canSpawn(carSpawnWest))
                {
                    if (carSpawnWest == null)
                    {
                        break;
                    }
                    Quaternion rotation = Quaternion.Euler(0f, 180f, 0f);
                    CarObject car = CarPool.instance.GetPooledObject();
                    car.transform.position = carSpawnWest.position;
                    car.transform.rotation = rotation;
                    car.gameObject.SetActive(true);
                    car.Initialize(TrafficLightDirection.WEST);
                }
                break;
        }
    }

    /// <summary>
    /// Refuses before spawning starts or when the pool has no free car. Otherwise it checks a 3 by
    /// 1 by 9 box (half extents 1.5, 0.5, 4.5) around the spawn point for any collider tagged Car.
    /// Unlike the check in CarObject, no layer mask is used.
    /// </summary>
    public bool canSpawn(Transform carSpawnTransform)
    {
        bool spawnAllowed = true;
        if (!canStartSpawning || CarPool.instance.GetPooledObject() == null)
        {
            return false;
        }
        Collider[] hits = Physics.OverlapBox(carSpawnTransform.position, new Vector3(1.5f, 0.5f, 4.5f), carSpawnTransform.localRotation);
        if (hits.Length > 0)
        {
            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i].CompareTag("Car") && hits[i].transform != transform)
                {
                    spawnAllowed = false;
                    break;
                }
            }
        }
        return spawnAllowed;
    }

    /// <summary>
    /// Returns true if any side is still unconnected; the else-if chain stops at the first open
    /// side.
    /// </summary>
    public bool hasOpenConnections()
    {
        bool hasOpen = false;
        if (!roadConnections.north)
        {
            hasOpen = true;
        }
        else if (!roadConnections.east)
        {
            hasOpen = true;
        }
        else if (!roadConnections.south)
        {
            hasOpen = true;
        }
        else if (!roadConnections.west)
        {
            hasOpen = true;
        }
        return hasOpen;
    }

    /// <summary>
    /// For each side, true means it is joined to another road, with its spawn and exit hidden.
    /// </summary>
    public struct RoadConnections
    {
        public bool north;
        public bool east;
        public bool south;
        public bool west;
    }

    /// <summary>
    /// For each side, true means its red light is currently on.
    /// </summary>
    public struct TrafficLights
    {
        public bool northIsOn;
        public bool eastIsOn;
        public bool southIsOn;
        public bool westIsOn;
    }
}
