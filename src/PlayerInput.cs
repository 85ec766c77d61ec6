/*
 * Turns mouse input into traffic-light actions each frame while the game is not over. A left click
 * outside UI raycasts into the scene and toggles the TrafficLightToggler it hits; that toggler
 * decides between a normal toggle and applying the selected ability. While AbilityManager has an
 * ability active, hovering highlights the toggler under the cursor by enabling its abilitySelector
 * and storing it as selectedToggler. A right click cancels the ability and the highlight.
 */
using DG.Tweening;
using UnityEngine;

public class PlayerInput : MonoBehaviour
{
    public LayerMask buttonLayerMask;
    public TrafficLightToggler previousToggler;
    public bool mouseOverUIElement;

    private void Update()
    {
        // This is read once per frame so that clicks and hovering over UI elements do not reach
        // the world underneath.
        mouseOverUIElement = UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject();
        if (!GameManager.instance.gameOver)
        {
            HandleMouseInput();
        }
    }
    void HandleMouseInput()
    {
        if (Input.GetMouseButtonDown(0) && !mouseOverUIElement)
        {
            RaycastHit rh;
            Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);
            // Rays reach 1000 units and only hit objects on buttonLayerMask. The
            // TrafficLightToggler must sit on the hit object itself.
            if (Physics.Raycast(r,out rh,1000,buttonLayerMask))
            {
                // parse toggler we clicked on
                TrafficLightToggler toggler = rh.transform.GetComponent<TrafficLightToggler>();
                if (toggler != null)
                {
                    

                    toggler.Toggle();
                }
            }
        }
        if (Input.GetMouseButtonDown(1))
        {
            // Cancelling turns the ability off even when nothing is selected.
            if (AbilityManager.instance.abilityActive)
            {
                if (AbilityManager.instance.selectedToggler != null)
                {
                    if (AbilityManager.instance.selectedToggler.abilitySelector != null)
                    {
                        AbilityManager.instance.selectedToggler.abilitySelector.SetActive(false);
                    }
                    AbilityManager.instance.selectedToggler = null;

                    
                }

                    // The ability is cleared before the hover block below, so the frame of the
                    // cancel does not re-highlight anything.
                    AbilityManager.instance.abilityActive = false;
            }
            
        }


        // player is hovering with an active ability
        if (AbilityManager.instance.abilityActive && !mouseOverUIElement)
        {
            RaycastHit rh;
            Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(r, out rh, 1000, buttonLayerMask))
            {
                // parse toggler under the cursor
                TrafficLightToggler toggler = rh.transform.GetComponent<TrafficLightToggler>();
                if (toggler != null)
                {
                    // if we are over a toggler other than the selected one
                    if (AbilityManager.instance.selectedToggler != null && toggler != AbilityManager.instance.selectedToggler)
                    {
                        // Togglers that already carry an active ability cannot be selected.
                        // Returning leaves the current highlight where it was.
                        if (toggler.abilityActive)
                        {
                            return;
                        }

                        if (AbilityManager.instance.selectedToggler.abilitySelector != null)
                        {
                            AbilityManager.instance.selectedToggler.abilitySelector.SetActive(false);
                        }

                        // Moving to another toggler hides the old selector before showing the new
                        // one, so only one highlight is visible at a time.
                        AbilityManager.instance.selectedToggler = toggler;
                       

                        if (AbilityManager.instance.selectedToggler.abilitySelector != null)
                        {
                            AbilityManager.instance.selectedToggler.abilitySelector.SetActive(true);
                        }
                    }
                    else if (AbilityManager.instance.selectedToggler == null)
                    {
                        if (toggler.abilityActive)
                        {
                            return;
                        }
                        AbilityManager.instance.selectedToggler = toggler;


                        if (AbilityManager.instance.selectedToggler.abilitySelector != null)
                        {
                            AbilityManager.instance.selectedToggler.abilitySelector.SetActive(true);
                        }
                    }
                }
                else if (toggler == null)
                {
                    // Hitting something on the mask that has no toggler clears the highlight.
                    // Hitting nothing at all clears it too, in the branch below.
                    if (AbilityManager.instance.selectedToggler != null)
                    {
                        if (AbilityManager.instance.selectedToggler.abilitySelector != null)
                        {
                            AbilityManager.instance.selectedToggler.abilitySelector.SetActive(false);
                        }
                        AbilityManager.instance.selectedToggler = null;
                    }

                }
            }
            else if (AbilityManager.instance.selectedToggler != null)
            {
                if (AbilityManager.instance.selectedToggler.abilitySelector != null)
                {
                    AbilityManager.instance.selectedToggler.abilitySelector.SetActive(false);
                }
                AbilityManager.instance.selectedToggler = null;

            }
        }
    }
}
