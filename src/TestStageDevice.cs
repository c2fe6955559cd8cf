/*
 * Switches a stage light by device quality. Start applies the saved IsHighDevice flag.
 * DeviceCheckFPSSingal later sets the light, stores the flag, marks the device as checked and
 * saves the state.
 */
using Game.Role;
using TabTale;
using UnityEngine;

public class TestStageDevice : GameView
{

    [SerializeField]
    GameObject m_Light;

    protected override void AddListeners()
    {
        base.AddListeners();
        Game.Contest.ContestSignals.DeviceCheckFPSSingal.AddListener(SetDevice);
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        Game.Contest.ContestSignals.DeviceCheckFPSSingal.RemoveListener(SetDevice);
    }
    protected override void Start()
    {
        base.Start();
        // Relies on RoleModule already being injected when Start runs.
        m_Light.SetActive(RoleModule.ContestSaveData.IsHighDevice);
    }
    [Inject]
    public GameRoleModule RoleModule { get; set; }

    void SetDevice(bool high)
    {
        m_Light.SetActive(high);
        RoleModule.ContestSaveData.IsHighDevice = high;
        RoleModule.ContestSaveData.IsDeviceInit = true;
        RoleModule.SaveState();
    }
}
