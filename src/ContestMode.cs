/// <summary>
/// How the next elimination round is played: None until the player chooses, Contest for a dance
/// show, Photo for a photo duel.
/// </summary>
public enum ContestMode
{
    None = 0,
    Contest = 1,
    Photo = 2,
}
