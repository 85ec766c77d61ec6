/*
 * Builds and grows the grid of crossroads and keeps the car population in step with it. Start
 * places the first crossroad at the origin: the game prefab in play, or the menu prefab plus 30
 * more added every half second in the menu scene. AddNewCrossRoads attaches a new crossroad one
 * grid step (30 units) from an open side of a random existing one. It then closes every side that
 * now faces a neighbour and raises the car cap, the spawn rate and the red-light allowance. Each
 * frame RunGame spawns a car whenever the cooldown has run out and fewer than maxCars are active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RoadManager : MonoBehaviour
{
    public static RoadManager instance;

    /// <summary>
    /// Every crossroad placed so far. The shown code only adds to this list, and its size drives
    /// the car cap, the jam meter and the red lights.
    /// </summary>
    public List<CrossroadObject> crossroadObjects = new List<CrossroadObject>();
    /// <summary>
    /// AddCar and RemoveActiveCar keep this list in step with currentCars.
    /// </summary>
    public List<CarObject> activeCars = new List<CarObject>();

    /// <summary>
    /// Red lights the player may still place. TrafficLightCollider decrements it when a light turns
    /// on and increments it when one turns off, and each new crossroad resets it to maxRedLights.
    /// </summary>
    public int redLightsLeft;
    public int maxRedLights;
    public CrossroadObject crossroadPrefab;
    public CrossroadObject menuCrossRoadPrefab;
    public int currentCrossRoads;
    public int currentCars;
    public int maxCars;

    public float carSpawnCooldownTimer;
    public float carSpawnCooldown = 3.0f;

    public bool canSpawnCar;

    public int crossroadID;
    /// <summary>
    /// Grid spacing between neighbouring crossroads. The neighbour check in AddNewCrossRoads
    /// compares positions against exact multiples of it.
    /// </summary>
    private float crossroadOffset = 30.0f;

    private void Awake()
    {
        instance = this;
    }
    void Start()
    {

        if (!GameManager.instance.mainMenu)
        {
            Vector3 spawnPos = new Vector3(0, 0, 0);
            CrossroadObject tempCrossroadObject = Instantiate(crossroadPrefab, spawnPos, Quaternion.identity);
            // The ID is incremented before Initialize, so each crossroad gets a fresh value.
            crossroadID++;
            tempCrossroadObject.Initialize(spawnPos, crossroadID);

            crossroadObjects.Add(tempCrossroadObject);

            UpdateCurrentCrossroads();
            UpdateMaxCars();

            // In play the first allowance is fixed at 3, while later levels use maxRedLights.
            redLightsLeft = 3;
            UIManager.instance.UpdateRedLightsText(redLightsLeft);
            // The first car appears after 3 seconds.
            carSpawnCooldownTimer = 3.0f;

            UIManager.instance.SetLevelAndRankText(1);

            GameManager.instance.gameOverEvent += GameOver;
        }
        else
        {
            Vector3 spawnPos = new Vector3(0, 0, 0);
            CrossroadObject tempCrossroadObject = Instantiate(menuCrossRoadPrefab, spawnPos, Quaternion.identity);
            crossroadID++;
            tempCrossroadObject.Initialize(spawnPos, crossroadID);

            crossroadObjects.Add(tempCrossroadObject);

            UpdateCurrentCrossroads();
            UpdateMaxCars();

            redLightsLeft = 3;

            int maxCities = 30;

            StartCoroutine(SpawnMainMenuCrossroads(maxCities));
        }
    }

    IEnumerator SpawnMainMenuCrossroads(int no)
    {
        for (int i = 0; i < no; i++)
        {
            // 30 crossroads at 0.5 s each take 15 seconds to appear.
            yield return new WaitForSeconds(.5f);
            AddNewCrossRoads(false);
        }
    }

    void GameOver()
    {
        DestroyAllCars();
    }
    
    // Update is called once per frame
    void Update()
    {
        RunGame();
    }

    public void DestroyAllCars()
    {
        // Cars are disabled from a copy, so the loop stays valid if Disable removes a car from
        // activeCars.
        List<CarObject> tempCarList = new List<CarObject>();
        for (int i = 0; i < activeCars.Count; i++)
        {
            tempCarList.Add(activeCars[i]);
        }

        for (int j = 0; j < tempCarList.Count; j++)
        {
            tempCarList[j].Disable();
        }
    }

    public void AddNewCrossRoads(bool inGame)
    {
        // This stops GameManager's countdown; nothing here turns it back on.
        GameManager.instance.timerOn = false;
        int rand = Random.Range(0, crossroadObjects.Count);
        // Random picks repeat until one has an open side, so the check below always passes.
        while (!crossroadObjects[rand].hasOpenConnections())
            rand = Random.Range(0, crossroadObjects.Count);

        // Spawn a random valid intersection
        if (crossroadObjects[rand].hasOpenConnections())
        {
            DestroyAllCars();
            if (inGame)
            {
                UIManager.instance.LevelClearPopup();
            }


            // Update RedLight Count
            if (((crossroadObjects.Count + 1) % 2) != 0)
            {
                // maxRedLights grows when the total, counting the new crossroad, becomes odd.
                // Going from 2 to 3 crossroads adds one; going from 3 to 4 does not.
                maxRedLights++;
               
            }

            redLightsLeft = maxRedLights;

            if (inGame)
            {
                UIManager.instance.UpdateRedLightsText(redLightsLeft);
            }

            // Mark current crossroad as completed.
            crossroadObjects[rand].MarkCompleted();
            


             // Get open direction
             TrafficLightDirection dir = crossroadObjects[rand].GetOpenDirection();

            // Convert provided dir to Vector3 dir.
            Vector3 directionVector = DirectionToVectorDir(dir);

            // 1 mark open dir as used in current intersection
           crossroadObjects[rand].CloseConnection(dir);

           


            // 2 Spawn crossroad in open direction
            Vector3 newSpawn = crossroadObjects[rand].crossroadNodePosition + new Vector3(directionVector.x * crossroadOffset, directionVector.y * crossroadOffset, directionVector.z * crossroadOffset);
            // The new node lies one offset from the source along dir: from (0,0,0) with EAST it
            // lands at (0,0,-30). Its side facing back (the opposite of dir) is closed, matching
            // the side closed on the source.
            CrossroadObject newCrossroad;

            if (inGame)
            {
                newCrossroad = Instantiate(crossroadPrefab, newSpawn, Quaternion.identity);
            }
            else
            {
                newCrossroad = Instantiate(menuCrossRoadPrefab, newSpawn, Quaternion.identity);
            }
            crossroadID++;
            newCrossroad.Initialize(newSpawn, crossroadID);

            // 3 mark open direction as used on new intersection
            newCrossroad.CloseConnection(GetOppositeDir(dir));

            // It is added before the neighbour scan, so the scan also checks the new crossroad's
            // own sides.
            crossroadObjects.Add(newCrossroad);

            // Check if new crossroad might cause a crossroad of it's own, and close endpoints in that case.
            for (int i = 0; i < crossroadObjects.Count; i++)
            {
                // Every pair of crossroads is compared. A crossroad exactly one step away in a
                // direction closes that side, which catches neighbours the new node gained besides
                // its source. Unity's Vector3 == allows tiny float error.
                Vector3 currentCrossroadPos = crossroadObjects[i].crossroadNodePosition;

                // These offsets must match DirectionToVectorDir: NORTH is +X, EAST is -Z, SOUTH is
                // -X and WEST is +Z.
                Vector3 posNorth = currentCrossroadPos + new Vector3(1.0f * crossroadOffset, 0, 0);
                Vector3 posEast = currentCrossroadPos + new Vector3(0, 0, -1.0f * crossroadOffset);
                Vector3 posSouth = currentCrossroadPos + new Vector3(-1.0f *crossroadOffset, 0, 0);
                Vector3 posWest = currentCrossroadPos + new Vector3(0, 0, 1.0f * crossroadOffset);

                for (int j = 0; j < crossroadObjects.Count; j++)
                {
                    if (crossroadObjects[j].crossroadNodePosition == posNorth && crossroadObjects[i] != crossroadObjects[j])
                    {
                        crossroadObjects[i].CloseConnection(TrafficLightDirection.NORTH);
                    }
                    else  if (crossroadObjects[j].crossroadNodePosition == posEast && crossroadObjects[i] != crossroadObjects[j])
                    {
                        crossroadObjects[i].CloseConnection(TrafficLightDirection.EAST);
                    }
                    else if (crossroadObjects[j].crossroadNodePosition == posSouth && crossroadObjects[i] != crossroadObjects[j])
                    {
                        crossroadObjects[i].CloseConnection(TrafficLightDirection.SOUTH);
                    }
                    else if (crossroadObjects[j].crossroadNodePosition == posWest && crossroadObjects[i] != crossroadObjects[j])
                    {
                        crossroadObjects[i].CloseConnection(TrafficLightDirection.WEST);
                    }
                }
            }

            // Update variables for game state
            UpdateCurrentCrossroads();
            UpdateMaxCars();

            // Each new crossroad shortens the spawn cooldown by 0.01 s; for example, 3.0 s becomes
            // 2.9 s after ten.
            UpdateCarSpawnCooldown();

            if (inGame)
            {
               CameraManager.instance.FocusOnPosition(newCrossroad.crossroadNodePosition);
            }

            if (inGame)
            {
                // level starts at 1 and rises only for in-game additions, not for menu ones.
                GameManager.instance.level++;
            }

            if (inGame)
            {
                UIManager.instance.SetLevelAndRankText(GameManager.instance.level);
            }
        }
    }

    /// <summary>
    /// Maps a direction to a unit grid step on the XZ plane; any other value gives zero.
    /// </summary>
    public Vector3 DirectionToVectorDir(TrafficLightDirection dir)
    {
        Vector3 returnDirection;

        switch (dir)
        {
            case TrafficLightDirection.NORTH:
                {
                    returnDirection = new Vector3(1, 0, 0);
                    break;
                }
            case TrafficLightDirection.EAST:
                {
                    returnDirection = new Vector3(0, 0, -1);
                    break;
                }
            case TrafficLightDirection.SOUTH:
                {
                    returnDirection = new Vector3(-1, 0, 0);
                    break;
                }
            case TrafficLightDirection.WEST:
                {
                    returnDirection = new Vector3(0, 0, 1);
                    break;
                }
            default:
                {
                    returnDirection = Vector3.zero;
                    break;
                }
        }

        return returnDirection;
    }

    /// <summary>
    /// Returns the side a neighbour uses to face back; anything but the four compass values gives
    /// NONE.
    /// </summary>
    public TrafficLightDirection GetOppositeDir(TrafficLightDirection dir)
    {
        TrafficLightDirection returnDirection;

        switch (dir)
        {
            case TrafficLightDirection.NORTH:
                {
                    returnDirection = TrafficLightDirection.SOUTH;
                    break;
                }
            case TrafficLightDirection.EAST:
                {
                    returnDirection = TrafficLightDirection.WEST;
                    break;
                }
            case TrafficLightDirection.SOUTH:
                {
                    returnDirection = TrafficLightDirection.NORTH;
                    break;
                }
            case TrafficLightDirection.WEST:
                {
                    returnDirection = TrafficLightDirection.EAST;
                    break;
                }
            default:
                {
                    returnDirection = TrafficLightDirection.NONE;
                    break;
                }
        }
        return returnDirection;
    }

    private void UpdateCarSpawnCooldown()
    {
        // increase spawn rate over time
        carSpawnCooldown -= 0.01f;
    }

    void UpdateCurrentCrossroads()
    {
        // recalculate variables
        currentCrossRoads = crossroadObjects.Count;

    }

    /// <summary>
    /// With 3 crossroads the cap is 90 cars.
    /// </summary>
    void UpdateMaxCars()
    {
        maxCars = crossroadObjects.Count * 30; // 30 cars per city
    }

    public void AddCar(CarObject carToAdd)
    {
        currentCars++;

        activeCars.Add(carToAdd);
    }

    public void RemoveActiveCar(CarObject carToRemove)
    {
        activeCars.Remove(carToRemove);
        currentCars--;
    }

    void RunGame()
    {
        RunCooldownTimer();

        // Resetting the timer to carSpawnCooldown before spawning paces cars at one per cooldown
        // once the timer has counted down.
        if (canSpawnCars() && carSpawnCooldownTimer <= 0)
        {
            // Spawn a new car
            carSpawnCooldownTimer = carSpawnCooldown;
            SpawnCar();
        }
    }

    void RunCooldownTimer()
    {
        // Runs timer for car spawning cooldown
        if (carSpawnCooldownTimer > 0)
        {
            carSpawnCooldownTimer -= Time.deltaTime;
        }

        // The timer is clamped at zero so it does not keep going negative while the car cap blocks
        // spawning.
        if (carSpawnCooldownTimer <= 0)
        {
            carSpawnCooldownTimer = 0;
        }
            
    }

    void SpawnCar()
    {
        if (crossroadObjects == null || crossroadObjects.Count == 0) return;

        // Find a valid crossroad to spawn car at
        bool validCrossroad  = false;

        // Random crossroads are picked until one with an open side spawns the car.
        while (!validCrossroad)
        {
            int rand = Random.Range(0, crossroadObjects.Count);
            if (crossroadObjects[rand].hasOpenConnections())
            {
                validCrossroad = true;
                crossroadObjects[rand].SpawnCar();
            }
        }
  
    }

    bool canSpawnCars()
    {
        bool returnBool = false;

        if (currentCars < maxCars)
            returnBool = true;

        return returnBool;
    }

}
