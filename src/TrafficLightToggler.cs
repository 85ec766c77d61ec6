/*
 * Handles a click on one side of a crossroad. With no ability selected it toggles that side's
 * traffic light; with an ability active it applies the ability to that side instead. A side whose
 * own abilityActive is set ignores further ability clicks until a level clear resets it.
 */
using DG.Tweening;
using UnityEngine;

public class TrafficLightToggler : MonoBehaviour
{
    public CrossroadObject crossroadObject;
    public TrafficLightDirection trafficLightDirection;
    public GameObject abilitySelector;
    public GameObject abilityCooldown;

    public bool abilityActive;

    public void Toggle()
    {
        if (!AbilityManager.instance.abilityActive)
        {
            
            // Killing running tweens and resetting the parent to its base scale (10, 10, 1) keeps
            // rapid clicks from stacking punch animations.
            transform.parent.DOKill();
            transform.parent.localScale = new Vector3(10.0f, 10.0f, 1);
            transform.parent.DOPunchScale(new Vector3(0.98f, 1, 0.98f), 0.2f, 5, 1).SetEase(Ease.InOutElastic);
            crossroadObject.ToggleTrafficLight(trafficLightDirection);
        }
        else
        {
            transform.parent.DOKill();
            transform.parent.localScale = new Vector3(10.0f, 10.0f, 1);
            transform.parent.DOPunchScale(new Vector3(0.98f, 1, 0.98f), 0.2f, 5, 1).SetEase(Ease.InOutElastic);

            // The click animation still plays before this early return.
            if (abilityActive)
            {
                return;
            }

            if (abilitySelector)
            {
                abilitySelector.SetActive(true);
            }

            // We have a selected ability
            switch (AbilityManager.instance.abilityType)
            {
                case AbilityType.boost:
                    {
                        Debug.Log("boost");

                        // If this side was the hovered selection, its highlight is removed and the
                        // selection is cleared.
                        if (AbilityManager.instance.selectedToggler != null && AbilityManager.instance.selectedToggler == this)
                        {
                            abilitySelector.SetActive(false);
                            AbilityManager.instance.selectedToggler = null;
                        }

                      
                        crossroadObject.ActivateBoostOnDirection(trafficLightDirection);
                        // The boost is single-use: the global ability is switched off and its
                        // cooldown is restarted.
                        AbilityManager.instance.abilityActive = false;
                        
                        ActivateAbilityCooldown();
                        AudioEngine.GetInstance().PlayAudioEffect(1, AudioEngine.GetInstance().afx_powerup);
                        AbilityManager.instance.ResetBoostCooldown();
                        abilityActive = true;
                        break;
                    }
                case AbilityType.rushHour:
                    {
                        Debug.Log("rushour");
                        break;
                    }
            }
        }
        
       
    }

    void ActivateAbilityCooldown()
    {
        // Scale is reset to 1 before showing, so the indicator starts at full size each time.
        abilityCooldown.transform.localScale = new Vector3(1, 1, 1);
        abilityCooldown.SetActive(true);
    }
}
