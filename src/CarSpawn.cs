/*
 * Marks a spawn point with one of four compass directions.
 */
using UnityEngine;

public class CarSpawn : MonoBehaviour
{
    public CarSpawnPosition carSpawnPosition;

    public enum CarSpawnPosition
    {
        NORTH,
        EAST,
        SOUTH,
        WEST
    }
}
