/*
 * Fills a pool at Start with amountToPool cars, each a random prefab, prepared and inactive.
 * GetPooledObject returns the first inactive car, or null when every car is in use.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarPool : MonoBehaviour
{
    public static CarPool instance;
    public List<CarObject> pooledObjects;
    public int amountToPool;
    public CarObject[] objectsToPool;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        pooledObjects = new List<CarObject>();
        for (int i = 0; i < amountToPool; i++)
        {
            CarObject car = Instantiate(objectsToPool[Random.Range(0, objectsToPool.Length)]);
            car.transform.SetParent(transform);
            car.PrepareForUse();
            car.gameObject.SetActive(false);
            pooledObjects.Add(car);
        }
    }

    public CarObject GetPooledObject()
    {
        for (int i = 0; i < pooledObjects.Count; i++)
        {
            // A car becomes free again once it is inactive in the hierarchy, which CarObject sets
            // after its shrink tween.
            if (!pooledObjects[i].gameObject.activeInHierarchy)
            {
                return pooledObjects[i];
            }
        }
        return null;
    }
}
