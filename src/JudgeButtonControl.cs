/*
 * Makes a button lockable behind an RV lock. A child ButtonStateControl is set up with lock data
 * keyed by this object's name, and clicks while the item is not purchased go to that control
 * instead. Once the item is released, the control's callback calls OnClick again, which then runs
 * the normal click and reports the RV bonus flag at most once per instance.
 */
using UnityEngine;
using Game;
using Game.Common;
using Game.GLD;
using ZenmeNia;

public class JudgeButtonControl : TallenorUINormalButton
{
    private TallenorLockType _curLocktype;
    private ButtonStateControl _stateControl;
    private bool _isUsedRv;
    #region Property
    [Inject]
    public GroupItemStateModel GroupItemStateModel { set; get; }

    [Inject]
    public GLDControl m_GLDConrol { set; get; }
    #endregion

    protected override void Start()
    {
        base.Start();
        InitStatusControl();
    }

    protected override void OnClick()
    {
        // Without a state control, the button acts as a plain button, and _curLocktype keeps its
        // default value.
        if(_stateControl != null && !_stateControl.IsPurchased)
        {
            _stateControl.Work();
            return;
        }
        base.OnClick();
        OnItemUsed(_curLocktype);
    }
    
    public void InitStatusControl()
    {
        if (_stateControl == null)
        {
            _stateControl = GetComponentInChildren<ButtonStateControl>();
        }

        if (_stateControl == null) { return; }
        var data = GetButtonStateData();
        _curLocktype = data.lockType;
        _stateControl.InitState(data, GroupItemStateModel);
        _stateControl.OnReleased = () => 
        {
            OnClick();
        };
    }

    TallenorLockableItemData GetButtonStateData()
    {
        return new TallenorLockableItemData()
        {
            itemId = name,
            storeProductId = TallenorStoreID.AllItems,
            lockType = TallenorLockType.RV
        };
    }


    void OnItemUsed(TallenorLockType type)
    {
        // This flag stops the bonus from being reported again on repeated clicks.
        if(_isUsedRv) { return; }
        if(type == TallenorLockType.RV)
        {
            m_GLDConrol.ContestUnit.ReachBonusFlag(GLDContestBonusType.UseRV);
            _isUsedRv = true;
        }
    }
}
