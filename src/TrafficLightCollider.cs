/*
 * Drives one red light on a crossroad side. Turning it on spends one of RoadManager's red lights,
 * enables its box collider and recolours the button and halo; turning it off refunds the light.
 * When a level is cleared, a light that is on is turned off, and the toggler's ability cooldown
 * and flag are reset.
 */
using DG.Tweening;
using UnityEngine;

public class TrafficLightCollider : MonoBehaviour
{
    public TrafficLightDirection trafficLightDirection;
    public TrafficLightToggler trafficLightToggler;

    public BoxCollider boxCollider;
    public MeshRenderer buttonMeshRenderer;

    public Color onColor;
    public Color offColor;
    public Color haloOnColor;
    public Color haloOffColor;

    public GameObject haloGO;
    public Light halo;

    

    public bool on;

    private void Start()
    {
        UIManager.instance.levelClearEvent += OnLevelCleared;
    }

    void OnLevelCleared()
    {
        if (on)
        {
            ToggleOff();
        }

        

      
        trafficLightToggler.abilityCooldown.SetActive(false);
        trafficLightToggler.abilityActive = false;
    }

    public void ToggleOn()
    {
        on = true;
        RoadManager.instance.redLightsLeft--;

        buttonMeshRenderer.material.color = onColor;
        boxCollider.enabled = true;
        // The halo dims to 0 in 0.06 s and EnableHalo brings it back to 1.5. The new colour is set
        // at once, which gives a brief flash.
        halo.DOIntensity(0, 0.06f).OnComplete(EnableHalo);
        halo.color = haloOnColor;
        UIManager.instance.UpdateRedLightsText(RoadManager.instance.redLightsLeft);
    }

    public void ToggleOff()
    {
        on = false;
        RoadManager.instance.redLightsLeft++;

        buttonMeshRenderer.material.color = offColor;
        boxCollider.enabled = false;

        halo.DOIntensity(0, 0.06f).OnComplete(EnableHalo);
        halo.color = haloOffColor;
        UIManager.instance.UpdateRedLightsText(RoadManager.instance.redLightsLeft);
    }

    void EnableHalo()
    {
        halo.DOIntensity(1.5f, 0.06f);
    }
   
}
