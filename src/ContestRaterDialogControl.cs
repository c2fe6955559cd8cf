/*
 * Builds a dialog panel and sends clicks from its mask button and from every dialog bubble to one
 * callback given at creation. Create instantiates the prefab and calls Init, which hides each
 * bubble by scaling it to zero. ShowDialog and HideDialog then animate one bubble, chosen by its
 * position in m_DialogArray, so index must lie within that array.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ZenmeNia;

public class ContestRaterDialogControl : MonoBehaviour
{
    [SerializeField]
    private TallenorUINormalButton m_MaskButton;

    [SerializeField]
    private ContestRaterDialogItem[] m_DialogArray;

    private Action m_OnClickAction;

    /// <summary>
    /// Instantiates and initializes in one call, so callers get a panel whose bubbles start hidden.
    /// </summary>
    public static ContestRaterDialogControl Create(Transform parent, Action OnClickAction = null)
    {
        var ins = TallenorLoad.Instantiate<ContestRaterDialogControl>("contest_rater_dialog", parent, TallenorLoad.TransStayOption.Non);
        ins.Init(OnClickAction);
        return ins;
    }

    public void Init(Action OnClickAction)
    {
        this.m_OnClickAction = OnClickAction;
        m_MaskButton.OnClickEvent += OnClick;

        foreach (var item in m_DialogArray)
        {
            item.transform.localScale = Vector3.zero;
            // Each bubble forwards its own taps to the same callback as the mask button.
            item.OnClick = OnClickAction;
        }
    }

    public void ShowDialog(int index, bool isGood)
    {
        StartCoroutine(m_DialogArray[index].Show(isGood));
    }

    public void ShowDialog(int index, string info)
    {
        StartCoroutine(m_DialogArray[index].Show(info));
    }

    public void HideDialog(int index)
    {
        m_DialogArray[index].Hide();
    }

    private void OnClick(TallenorUINormalButton button)
    {
        // A null callback makes mask clicks do nothing.
        if (m_OnClickAction != null)
        {
            m_OnClickAction.Invoke();
        }
    }
}
