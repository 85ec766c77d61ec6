/*
 * Moves one pooled car forward along its local z axis and stops it for cars or matching red lights
 * ahead. Each frame a box overlap just in front of the car decides whether it may move, and a
 * stopped car restarts only after a random reaction delay. Initialize brings a car from the pool
 * into play and registers it with RoadManager. Disable runs when the car reaches an exit: it
 * unregisters the car, reports it to GameManager, and shrinks it before deactivating. Touching an
 * ability collider turns boosting on, which raises the speed and emits particles.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class CarObject : MonoBehaviour
{
    public TrafficLightDirection movingDirection;
    public Transform frontCollisionStart;
    private BoxCollider boxCollider;
    public LayerMask carLayer;
    public Transform model;
    private Vector3 velocity;
    private float velocityZSmoothing;
    public float reactionTimeMin;
    public float reactionTimeMax;
    public bool canMove;
    public bool isMoving;
    public bool brake;
    public bool initialized;
    public bool active;
    public bool boosting;
    public ParticleSystem boostParticle;
    public float accelerationTime = 0.1f;
    public float moveSpeed = 5f;
    private float frontCollisionRayLength = 2.5f;

    void Start()
    {
        boxCollider = GetComponent<BoxCollider>();
    }

    public void EnableBoostParticle()
    {
        boosting = true;
    }

    /// <summary>
    /// Update starts this every frame while canMove is true and isMoving is false, so whichever
    /// delay ends first sets isMoving.
    /// </summary>
    IEnumerator StartMoving_Co()
    {
        float reactionTime = Random.Range(reactionTimeMin, reactionTimeMax);
        yield return new WaitForSeconds(reactionTime);
        isMoving = true;
    }

    public void PrepareForUse()
    {
        active = false;
        isMoving = false;
        canMove = false;
        initialized = false;
        // Zero scale keeps the car invisible until Initialize grows it to full size.
        model.localScale = new Vector3(0f, 0f, 0f);
    }

    public void Disable()
    {
        // The active flag makes later calls do nothing until Initialize sets it again.
        if (active)
        {
            moveSpeed = 40f;
            accelerationTime = 0.1f;
            active = false;
            isMoving = false;
            canMove = false;
            initialized = false;
            boosting = false;
            boostParticle.Clear();
            boostParticle.Stop();
            RoadManager.instance.RemoveActiveCar(this);
            // Deactivation waits for the 0.25 second shrink, so GetPooledObject cannot hand the
            // car out again until the tween completes.
            model.DOScale(0f, 0.25f).SetEase(Ease.OutCirc).OnComplete(DisableGameObject);
            GameManager.instance.ClearCar();
        }
    }

    void DisableGameObject()
    {
        gameObject.SetActive(false);
    }

    public void Initialize(TrafficLightDirection moveDir)
    {
        movingDirection = moveDir;
        initialized = true;
        isMoving = true;
        RoadManager.instance.AddCar(this);
        active = true;
        model.DOScale(1f, 0.5f).SetEase(Ease.OutBounce);
    }

    void Update()
    {
        if (!initialized)
        {
            return;
        }
        // Boosting while moving gives speed 50 and smoothing 0.09; otherwise the speed is 40 and
        // smoothing 0.1. A stopped boosting car keeps its last values.
        if (boosting && isMoving)
        {
            boostParticle.Emit(2);
            moveSpeed = 50f;
            accelerationTime = 0.09f;
        }
        else if (!boosting)
        {
            moveSpeed = 40f;
            accelerationTime = 0.1f;
        }
        // Runs before the movement checks because it resets canMove and may clear isMoving in the
        // same frame.
        CollisionsV2();
        if (canMove && !isMoving)
        {
            StartCoroutine(StartMoving_Co());
        }
        if (isMoving)
        {
            Move(new Vector3(0f, 0f, 1f));
        }
    }

    void Move(Vector3 direction)
    {
        float targetVelocityZ = direction.z * moveSpeed;
        // SmoothDamp eases the z velocity toward moveSpeed over roughly accelerationTime seconds.
        velocity.z = Mathf.SmoothDamp(velocity.z, targetVelocityZ, ref velocityZSmoothing, accelerationTime);
        // Translate works in local space, so positive z is the car's own forward.
        transform.Translate(velocity * Time.deltaTime);
    }

    void UpdateCollisions()
    {
        Vector3 forward = transform.TransformDirection(Vector3.forward);
        Debug.DrawRay(transform.position, forward * frontCollisionRayLength, Color.red);
        if (Physics.Raycast(transform.position, forward, frontCollisionRayLength))
        {
            canMove = false;
            isMoving = false;
        }
        else if (!canMove)
        {
            canMove = true;
        }
    }

    void CollisionsV2()
    {
        // canMove starts true each frame, and only a blocking hit below clears it.
        canMove = true;
        // Half extents of 1.5, 0.5 and 0.5 give a 3 by 1 by 1 box, matching the gizmo drawn in
        // OnDrawGizmos. Only colliders on carLayer are returned.
        Collider[] hits = Physics.OverlapBox(frontCollisionStart.position, new Vector3(1.5f, 0.5f, 0.5f), transform.rotation, carLayer);
        if (hits.Length > 0)
        {
            for (int i = 0; i < hits.Length; i++)
            {
                // The car's own collider can fall inside the box and is skipped.
                if (hits[i].transform == transform)
                {
                    continue;
                }
                // A car ahead ends the scan at once, so an exit or ability hit later in the array
                // is not seen this frame.
                if (hits[i].CompareTag("Car"))
                {
                    canMove = false;
                    isMoving = false;
                    break;
                }
                if (hits[i].CompareTag("TrafficLightCollider"))
                {
                    TrafficLightCollider trafficLightCollider = hits[i].GetComponent<TrafficLightCollider>();
                    // A red light stops only cars whose movingDirection matches its
                    // trafficLightDirection; other traffic passes through it.
                    if (trafficLightCollider != null && needToStopToTrafficlights(trafficLightCollider))
                    {
                        canMove = false;
                        isMoving = false;
                        break;
                    }
                }
                else if (hits[i].CompareTag("Ability"))
                {
                    if (!boosting)
                    {
                        boosting = true;
                    }
                }
                else if (hits[i].CompareTag("CarExit"))
                {
                    // Reaching an exit disables the car, and the scan stops.
                    Disable();
                    break;
                }
            }
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawCube(frontCollisionStart.position, new Vector3(3f, 1f, 1f));
    }

    bool needToStopToTrafficlights(TrafficLightCollider trafficLightCollider)
    {
        bool needToStop = false;
        if (movingDirection == trafficLightCollider.trafficLightDirection)
        {
            needToStop = true;
        }
        return needToStop;
    }
}
