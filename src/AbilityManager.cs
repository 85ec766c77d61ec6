/*
 * Holds the shared ability state: which ability type is armed, whether one is active, and the
 * traffic light toggler picked for it. Awake publishes the instance that other scripts read
 * through the static field.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public enum AbilityType
{
    none,
    boost,
    rushHour
}
public class AbilityManager : MonoBehaviour
{
    public static AbilityManager instance;
    public TrafficLightToggler selectedToggler;

    public AbilityType abilityType;
    public bool abilityActive;

    public Image boostCooldownImage;

    public Button boostButton;
    
    public void ResetBoostCooldown()
    {
        var btn = boostButton.GetComponent<AbilityButton>();
        btn.ResetCooldown();
    }

    private void Awake()
    {
        instance = this;
    }

    void Update()
    {
       
    }
}
