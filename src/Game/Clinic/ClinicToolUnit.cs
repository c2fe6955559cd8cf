/*
 * Wraps the clinic tool panel. Show and Hide pass through to the panel's show-or-hide tween. The
 * item and content panels are exposed for placement. Each ClinicItemCompleteSignal becomes one
 * StylingProgressAddStepSignal dispatch with false.
 */
using UnityEngine;
using ZenmeNia;
using TabTale;

namespace Game.Clinic
{
public class ClinicToolUnit : GameView
{
    [SerializeField] private TallenorTweenShowOrHide _panelEntity;
    [SerializeField] private RectTransform _itemPanel;
    [SerializeField] private RectTransform _contentPanel;
	
	[Inject]
    public ClinicItemCompleteSignal ClinicItemCompleteSignal {
        get;
        set;
    }

	protected override void AddListeners ()
	{
		base.AddListeners ();
        ClinicItemCompleteSignal.AddListener(OnItemComplete);
	}

    /// <summary>
    /// Removes its own listener before the base teardown, the reverse of the order in AddListeners.
    /// </summary>
    protected override void RemoveListeners()
    {
        ClinicItemCompleteSignal.RemoveListener(OnItemComplete);
        base.RemoveListeners();
    }

    public TallenorRoleEntity Role {
        get;
        set;
    }

    public void Show()
    {
        _panelEntity.Show(null);
    }

    public void Hide(System.Action endAction)
    {
        _panelEntity.Hide(endAction);
    }

    [Inject]
    public StylingProgress.StylingProgressAddStepSignal ProgressAddStepSignal { get; set; }

    public RectTransform ItemPanel {
        get { return _itemPanel; }
    }

    void OnItemComplete()
    {
        ProgressAddStepSignal.Dispatch(false);
    }

    public RectTransform ContentPanel {
        get { return _contentPanel; }
    }
}
}
