using UnityEngine;

public class RotateAround : MonoBehaviour
{
    public float rotatespeed;

    // Start is called before the first frame update
    void Start()
    {
        
    }


    void Update()
    {
        transform.Rotate(Vector3.up * rotatespeed * Time.deltaTime);
    }
}
