/*
 * Explicit ids: None 0, Poster 1, Profile 2 and Avatar 3.
 */
namespace Game.Snapshot
{
    public enum RoleSnapshotId
    {
        None = 0,

        Poster = 1,
        Profile = 2,
        Avatar = 3,
    }
}
