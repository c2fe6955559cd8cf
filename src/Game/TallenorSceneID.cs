/*
 * Scene ids 0 to 10 in declared order; None is 0 and Clinic is 10.
 */
namespace Game
{
    using ZenmeNia;
    using UnityEngine;

    public enum TallenorSceneID
    {
        None,
        CoverPage,
        Map,

        Draw,
        Dressup,
        Makeup,
        Contest,
        Hair,
        ContestReplay,
        CoverShoot,
        Clinic,
    }
}
