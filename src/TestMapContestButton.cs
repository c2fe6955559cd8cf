/*
 * Clicking registers Contest as the in-progress entrance on the map unit, then enters the Contest
 * scene.
 */
using Game;
using Game.GLD;
using Game.Map.Entrance;
using UnityEngine;

public class TestMapContestButton : ZenmeNia.TallenorUINormalButton
{
    [Inject] public GLDControl GLDControl { get; set; }
    protected override void OnClick()
    {
        base.OnClick();

        GLDControl.MapUnit.RegisterInProgressEntrance(MapEntranceId.Contest);
        ZenmeNia.TallenorMainController.EnterScene(TallenorSceneID.Contest);
    }
}
