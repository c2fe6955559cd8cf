using UnityEngine;
using ZenmeNia;

/// <summary>
/// Pops a contest category card in from m_StartScale to full size, then pops its optional effect
/// object in after it.
/// </summary>
public class ContestTypeAnimation : MonoBehaviour {
    

    [SerializeField]
    TallenorTweenScale m_EffectObject;
    [SerializeField]
    Vector3 m_StartScale;

    /// <summary>
    /// Hides the card and its effect at zero scale. Show expects this state before it runs.
    /// </summary>
    public void Init() {
        transform.localScale = Vector3.zero;
        if (m_EffectObject != null) {
            m_EffectObject.enabled = false;
            m_EffectObject.transform.localScale = Vector3.zero;
        }
        gameObject.SetActive(false);
    }

    public void Show() {
        transform.localScale = m_StartScale;
        gameObject.SetActive(true);
        // The effect tween starts at 0.25s, shortly before this 0.3s scale ends, so the two
        // overlap a little.
        LeanTween.scale(gameObject, Vector3.one, 0.3f).setEaseInSine();
        
        if (m_EffectObject != null) {
            LeanTween.delayedCall(gameObject, 0.25f, () => {
                LeanTween.scale(m_EffectObject.gameObject, Vector3.one, 0.15f).setEaseInSine().setOnComplete(() => {
                    // The TallenorTweenScale component is enabled only after its object reaches full
                    // scale, so its own animation starts from a settled size.
                    m_EffectObject.enabled = true;
                });
            });
        }
    }
}
