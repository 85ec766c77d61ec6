/*
 * A component whose Start and Update do nothing.
 */
using UnityEngine;

public class CarExit : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
