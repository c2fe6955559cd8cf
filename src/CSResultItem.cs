/*
 * Result thumbnail button that shows one captured photo, reports clicks through onPhotoClick, and
 * switches between selected and idle states by toggling its scale panel, its own enabled flag and
 * a selection marker.
 */
using ZenmeNia;
using System;
using UnityEngine;
using UnityEngine.UI;

public class CSResultItem : TallenorUINormalButton
{
    [SerializeField]
    private CoverPhotoID m_PhotoID;
    public CoverPhotoID PhotoID { get { return m_PhotoID; } }

    [SerializeField]
    private GameObject m_Selected;
    [SerializeField]
    private Image m_Photo;

    [SerializeField]
    private TallenorUINormalButton scalePanel;

    /// <summary>
    /// Starts as an empty delegate, so OnClick can invoke it before any owner assigns a handler.
    /// </summary>
    public System.Action<CSResultItem> onPhotoClick = delegate 
    {
       

    };
    public void SetSprite(Sprite _sprite)
    {
        m_Photo.sprite = _sprite;
    }
    protected override void Awake()
    {
        base.Awake();
        this.scalePanel.enabled = false;
    }

    protected override void OnClick()
    {
        base.OnClick();
        this.onPhotoClick.Invoke(this);
    }

    public void SetSelected(bool enable)
    {
        this.scalePanel.enabled = enable;
        this.enabled = !enable;
        m_Selected.SetActive(enable);
    }

    public void SetAbleClick(bool enable)
    {
        this.scalePanel.enabled = enable;
        this.enabled = enable;
    }
}
