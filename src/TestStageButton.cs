/*
 * Toggles a target object on and off from a button showing its name. When shown the background is
 * white, and when hidden it is grey.
 */
using ZenmeNia;
using UnityEngine;
using UnityEngine.UI;

public class TestStageButton : TallenorUINormalButton
{

    GameObject m_Target;

    [SerializeField]
    Text m_TargetName;
    [SerializeField]
    Image m_ImageBg;

    public static TestStageButton Create(GameObject target, TestStageButton source, Transform parent)
    {
        // The copy is created under parent and bound to its target before it is returned.
        var btn = Instantiate(source, parent);
        btn.SetTarget(target);
        return btn;
    }

    public void SetTarget(GameObject target)
    {
        m_Target = target;
        m_TargetName.text = target.name;
    }

    protected override void OnClick()
    {
        base.OnClick();
        m_Target.SetActive(!m_Target.activeSelf);
        m_ImageBg.color = m_Target.activeSelf ? Color.white : Color.grey;
    }
}
