/*
 * Moves the camera from mouse input. A left press is tracked to tell whether it became a drag. A
 * right or middle press cancels an active ability and hides its selector, and holding either
 * button pans the camera's parent across the ground plane. The wheel zooms the main camera's
 * orthographic size. From Awake on, the camera shakes slowly, and other code can call
 * FocusOnPosition or DoGameOverFX to move or shake it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class CameraManager : MonoBehaviour
{
    public static CameraManager instance;

    private Vector3 lastPanPosition;
    private Vector3 initialMousePos;
    private Vector3 draggedMousePos;
    private bool isDragging = false;
    public bool IsDragging
    {
        get
        {
            return isDragging;
        }
    }
    public float scrollDistanceIncrement;
    
    public GameObject cameraParentGO;
    public Camera cam;
    

    void Awake()
    {
        instance = this;
        // A 10-second shake of strength 0.5 with zero vibrato, repeated forever with linear
        // easing.
        transform.DOShakePosition(10, 0.5f, 0).SetEase(Ease.Linear).SetLoops(-1);
    }

    public void FocusOnPosition(Vector3 pos)
    {
        cameraParentGO.transform.DOMove(pos, 1.25f).SetEase(Ease.InOutCubic);
    }

    public void DoGameOverFX()
    {
         transform.DOShakePosition(1,1,10);
    }
    private void Update()
    {
        DetectDragging();
        HandleMouse();
    }

    void DetectDragging()
    {
        if(Input.GetMouseButtonDown(0))
        {
            initialMousePos = Input.mousePosition;
        }
        else if(Input.GetMouseButton(0))
        {
            draggedMousePos = Input.mousePosition;
            float dist = (draggedMousePos - initialMousePos).magnitude;

            // Moving more than 2 pixels from the press point counts as a drag, so a still click
            // leaves IsDragging false.
            if(dist > 2.0f)
            {
                isDragging = true;
            }
        }
        else if(Input.GetMouseButtonUp(0))
        {
            if(isDragging)
                isDragging = false;
        }
    }
    void HandleMouse()
    {
        

        //DRAGGING
        if (Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2))
        {
            if (AbilityManager.instance.abilityActive)
            {
                if (AbilityManager.instance.selectedToggler != null)
                {
                    AbilityManager.instance.selectedToggler.abilitySelector.SetActive(false);
                    AbilityManager.instance.selectedToggler = null;
                }
                AbilityManager.instance.abilityActive = false;
            }
        }

        if (Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2))
        {
            lastPanPosition = Input.mousePosition;
        }
        else if (Input.GetMouseButton(1) || Input.GetMouseButton(2))
        {
            PanCamera(Input.mousePosition);
        }

        //SCROLL CAMERA
        if (Input.GetAxis("Mouse ScrollWheel") > 0.0f && Camera.main.orthographicSize >= 21.0f)
        {
            Camera.main.orthographicSize -= scrollDistanceIncrement;
        }
        if (Input.GetAxis("Mouse ScrollWheel") < 0.0f && Camera.main.orthographicSize <= 60.0f)
        {
            Camera.main.orthographicSize += scrollDistanceIncrement;
        }
    }
    

    void PanCamera(Vector3 newPanPosition)
    {
        Vector3 offset = lastPanPosition - newPanPosition;
        // The screen offset is turned by this camera's rotation, flattened onto the horizontal
        // plane, then scaled by 0.06 before moving the parent.
        Vector3 pos = transform.TransformDirection(offset);
        Vector3 movement = Vector3.ProjectOnPlane(pos, Vector3.up);

        float distance = 0.06f;

        Vector3 adjustedMove = new Vector3(movement.x * distance, 0, movement.z * distance);



        cameraParentGO.transform.Translate(adjustedMove, Space.World);



        // Storing the new position makes each frame pan only by the movement since the last frame.
        lastPanPosition = newPanPosition;
    }
}
