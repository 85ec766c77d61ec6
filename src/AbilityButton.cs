/*
 * Runs one ability button in the UI. The button unlocks when a promotion event fires and the game
 * level has reached its rank. After that it counts its cooldown down each frame and becomes
 * interactable again at zero. Pushing it records its ability type and sets the active flag on the
 * shared AbilityManager, which other code reads and clears. An arrow hint grows and bobs on unlock
 * and shrinks away when a boost is chosen.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class AbilityButton : MonoBehaviour
{
    public TextMeshProUGUI unlockText;
    public Button button;
    public Image cooldownImg;
    public bool unlocked;
    public int unlockedAtRank;

    public float currentCooldown;
    public float maxCooldown;

    public bool canUse;

    public bool arrowShown;
    public Image arrowImg;
    public bool arrowHidden;

    public AbilityType abilityType;

    void Start()
    {
        // Subscribes in Start, so Unlock runs on every later promotion event and rechecks the rank
        // each time.
        UIManager.instance.promotionEvent += Unlock;
    }

    void Unlock()
    {
        if (GameManager.instance.level >= unlockedAtRank)
        {
            // arrowShown starts the arrow animation only once, since Unlock repeats on each
            // promotion.
            if (!arrowShown)
            {
                arrowShown = true;
                arrowImg.rectTransform.DOScaleX(0.7f, 0.2f);
                arrowImg.rectTransform.DOScaleY(0.7f, 0.2f);
                // Loops forever (-1) in yoyo mode, moving 20 units right and back, until
                // KillArrowTweens stops it.
                arrowImg.rectTransform.DOBlendableLocalMoveBy(new Vector3(20f, 0f), 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InSine);
            }
            Debug.Log("unlocked");
            unlockText.enabled = false;
            unlocked = true;
        }
    }

    void HideArrow()
    {
        if (!arrowHidden)
        {
            arrowHidden = true;
            arrowImg.rectTransform.DOScaleX(0f, 0.2f);
            // The bobbing loop is killed only after this shrink finishes, so the arrow keeps
            // moving while it scales down.
            arrowImg.rectTransform.DOScaleY(0f, 0.2f).OnComplete(KillArrowTweens);
        }
    }
    void KillArrowTweens()
    {
        arrowImg.rectTransform.DOKill();
    }
    void Update()
    {
        if (unlocked)
        {
            ReduceCooldown();
        }    
    }

    public void ResetCooldown()
    {
        button.interactable = false;
        currentCooldown = maxCooldown;
        cooldownImg.fillAmount = 1.0f;
    }
    void ReduceCooldown()
    {
        if (currentCooldown > 0.0f)
        {
            currentCooldown -= Time.deltaTime;
            // Example: with maxCooldown 10 and currentCooldown 2.5 the fill is 0.25, shrinking
            // from the 1 that ResetCooldown set.
            float normalizedValue = currentCooldown / maxCooldown;
            cooldownImg.fillAmount = normalizedValue;
        }
        else
        {
            canUse = true;
            button.interactable = true;
        }
    }
    public void Push()
    {
        AudioEngine.GetInstance().PlayAudioEffect(2, AudioEngine.GetInstance().afx_abilitySelect);
        // The select sound plays even when the push is ignored because an ability is already
        // active.
        if (AbilityManager.instance.abilityActive)
        {
            return;
        }
        switch (abilityType)
        {
            case AbilityType.boost:
                AbilityManager.instance.abilityType = AbilityType.boost;
                AbilityManager.instance.abilityActive = true;
                HideArrow();
                break;
            case AbilityType.rushHour:
                AbilityManager.instance.abilityType = AbilityType.rushHour;
                AbilityManager.instance.abilityActive = true;
                break;
            default:
                break;
        }
    }
}
