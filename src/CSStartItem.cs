/*
 * Start-screen photo button plus four signal types. The button is parked above the screen by
 * InitPosition and tweened back to its stored spot by Show; on click it plays its particles,
 * reports itself and lights its selection image.
 */
using System;
using ZenmeNia;
using UnityEngine;
using UnityEngine.UI;

public class CSStartItem : TallenorUINormalButton
{
    [SerializeField]
    private int coverIndex;

    public GameObject selectImage;
    private Vector3 m_StartPositon;
    public int PhotoIndex { get { return coverIndex; } }

    public System.Action<CSStartItem> onPhotoClick = delegate 
    {
        //Do Nothing, Must be Bind
    };
    protected override void Start()
    {
        base.Start();
    }
    protected override void OnClick()
    {
        GetComponentInChildren<ParticleSystem>().Play();
        this.onPhotoClick(this);
        selectImage.SetActive(true);
    }
    /// <summary>
    /// Must run before Show: it records the resting position that Show tweens back to, then parks
    /// the item at local y 768.
    /// </summary>
    public void InitPosition()
    {
        m_StartPositon = this.transform.localPosition;
        this.transform.SetLocal_Y(768);
    }

    public void Show()
    {
        CCAction.MoveLocal(this.gameObject, m_StartPositon,.8f,(LeanTweenType.easeOutBack));
    }
}


public class CSCoverShowSingal : strange.extensions.signal.impl.Signal<bool>
{

}

public class CSStartSelectedSingal : strange.extensions.signal.impl.Signal<int>
{

}
public class CSRetrySingal : strange.extensions.signal.impl.Signal
{

}
public class CSCreateStarSignal : strange.extensions.signal.impl.Signal<int, int, Action<int>>
    {

}
