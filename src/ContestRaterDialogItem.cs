/*
 * A single speech bubble that pops in by scaling to full size over 0.2 seconds and shrinks back to
 * hide. One Show overload plays a sound and picks a random localized judge line by verdict. The
 * other shows given text without sound. Both coroutines finish after the 0.2-second tween.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ZenmeNia;
using ZenmeNia.Localization;
using Random = UnityEngine.Random;

public class ContestRaterDialogItem : MonoBehaviour
{
    [SerializeField]
    private Text m_TextInfo;

    [SerializeField]
    private TallenorUINormalButton m_ButtonDialog;

    public Action OnClick;

    void Start()
    {
        // Forwards taps to OnClick, which the owning panel assigns in its Init.
        m_ButtonDialog.OnClickEvent += OnButtonClick;
    }

    private void OnButtonClick(TallenorUINormalButton button)
    {
        if (OnClick != null)
        {
            OnClick.Invoke();
        }
    }

    public IEnumerator Show(bool isGood)
    {
        TallenorAudio.PlaySound("contest/judge_popup");
        string info = GetTalkInfo(isGood);

        m_TextInfo.text = info;
        LeanTween.scale(gameObject, Vector3.one, 0.2f);

        yield return new WaitForSeconds(0.2f);
    }

    public IEnumerator Show(string info)
    {
        m_TextInfo.text = info;
        LeanTween.scale(gameObject, Vector3.one, 0.2f);

        yield return new WaitForSeconds(0.2f);
    }

    public void Hide()
    {
        LeanTween.scale(this.gameObject, Vector3.zero, 0.2f);
    }

    /// <summary>
    /// A good verdict gives a great line when Random.Range(0f, 1f) exceeds 0.3, and otherwise an ok
    /// line. Integer Random.Range excludes its upper bound, so suffixes run 01–12, 01–05 and 01–04.
    /// Example: a roll of 7 gives txt_show_judge_rate_great_07.
    /// </summary>
    private string GetTalkInfo(bool good)
    {
        if (good)
        {
            if (Random.Range(0f, 1f) > 0.3f)
            {
                return TallenorLocalization.Get(string.Format("txt_show_judge_rate_great_{0:D2}", Random.Range(1, 13)));
            }
            else
            {
                return TallenorLocalization.Get(string.Format("txt_show_judge_rate_ok_{0:D2}", Random.Range(1, 6)));
            }
        }
        else
        {
            return TallenorLocalization.Get(string.Format("txt_show_judge_rate_no_{0:D2}", Random.Range(1, 5)));
        }
    }
}
