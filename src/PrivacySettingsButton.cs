/*
 * Shows a privacy settings button only when the consent service says the privacy policy option
 * should appear; otherwise it hides the button and shows the two fallback objects instead. The
 * state is decided once in Start and again when the PSDK reports ready. _isPsdkReadyListening
 * records whether the ready handler is still subscribed, so OnDestroy unsubscribes only when
 * needed.
 */
using Game.GLD;
using Game.Role;
using Game.Snapshot;
using TabTale;
using TabTale.Plugins.PSDK;
using UnityEngine;
using UnityEngine.UI;

public class PrivacySettingsButton : MonoBehaviour
{
    [SerializeField] private GameObject m_OriginPrivacyPolicy;
    [SerializeField] private GameObject m_OriginTermsofUes;

    void Start()
    {
        Debug.Log($"PrivacySettingsButton:: Start");

        // A missing link in the chain (no PSDK instance or no consent service) falls to the else
        // branch, which shows the button.
        if (PSDKMgr.Instance != null &&
            PSDKMgr.Instance.GetConsentService() != null &&
            PSDKMgr.Instance.GetConsentService().ShouldShowPrivacyPolicyOption() == false)
        {
            Debug.Log($"PrivacySettingsButton:: Start : Removing button");

            ChangeBtnState(false);
        }
        else
        {
            ChangeBtnState(true);
        }

        PsdkEventSystem.Instance.onPsdkReady += OnPsdkReady;
        _isPsdkReadyListening = true;
        
       // GetOrAddComponent reuses an existing TallenorUINormalButton or adds one, and its
       // handleClick flag is then turned off.
       var l_TallenorUINormalButton = ZenmeNia.TallenorLoad.GetOrAddComponent<ZenmeNia.TallenorUINormalButton>(gameObject);
       l_TallenorUINormalButton.handleClick = false;
    }

    public void OnClick()
    {
        Debug.Log($"PrivacySettingsButton:: OnClick");
        
        PSDKMgr.Instance.GetConsentService().ShowPrivacySettings();
    }

    void OnPsdkReady()
    {
        Debug.Log($"PrivacySettingsButton:: OnPsdkReady");

        // Unsubscribes first so the handler runs at most once per subscription, and clears the
        // flag so OnDestroy skips the removal.
        PsdkEventSystem.Instance.onPsdkReady -= OnPsdkReady;
        _isPsdkReadyListening = false;
        
        if (PSDKMgr.Instance.GetConsentService().ShouldShowPrivacyPolicyOption() == false)
        {
            Debug.Log($"PrivacySettingsButton:: OnPsdkReady: Removing button");
            
            ChangeBtnState(false);
        }
        else
        {
            ChangeBtnState(true);
            
            Debug.Log($"PrivacySettingsButton:: OnPsdkReady: Adding button");
        }
    }

    private bool _isPsdkReadyListening;

    private void ChangeBtnState(bool pIsOpenGDPR)
    {
        // In the hidden state the button is made non-interactable, its object is deactivated, and
        // the fallback policy and terms objects are shown; the else branch does the exact
        // opposite.
        if (!pIsOpenGDPR)
        {
            GetComponent<Button>().interactable = false;
            gameObject.SetActive(false);
            m_OriginPrivacyPolicy.SetActive(true);
            m_OriginTermsofUes.SetActive(true);
        }
        else
        {
            gameObject.SetActive(true);
            GetComponent<Button>().interactable = true;
            m_OriginPrivacyPolicy.SetActive(false);
            m_OriginTermsofUes.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        if (_isPsdkReadyListening == false)
        {
            return;
        }

        // The null check on the event system covers a teardown in which it is already gone.
        if (PsdkEventSystem.Instance != null)
        {
            PsdkEventSystem.Instance.onPsdkReady -= OnPsdkReady;
        }
    }
}
