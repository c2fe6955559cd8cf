/*
 * Base view that registers with BackButtonService while its listeners are active and turns back
 * presses into OnBackButtonClick calls, which subclasses override.
 */
using TabTale;

public class GameBackView : GameView, IBackButtonListener
{
    protected override void AddListeners()
    {
        base.AddListeners();
        SubscribeToBackButtonEvent();
    }

    protected override void RemoveListeners()
    {
        UnSubscribeFromBackButtonEvent();
        base.RemoveListeners();
    }

    [Inject]
    public BackButtonService backButtonService { get; set; }

    public void SubscribeToBackButtonEvent()
    {
        backButtonService.AddListener(this);
    }

    public void UnSubscribeFromBackButtonEvent()
    {
        backButtonService.RemoveListener(this);
    }

    public bool HandleBackButtonPress()
    {
        return OnBackButtonPress();
    }

    /// <summary>
    /// When touch is disabled, the press is reported as handled but nothing happens. When the
    /// object is inactive in the hierarchy it returns false. Otherwise the click hook runs and it
    /// returns true.
    /// </summary>
    protected virtual bool OnBackButtonPress()
    {
        if (!ZenmeNia.TallenorMainController.Instance.TouchEnable)
        {
            return true;
        }
        if (!gameObject.activeInHierarchy)
        {
            return false;
        }
        OnBackButtonClick();
        return true;
    }

    protected virtual void OnBackButtonClick()
    {
    }
}
