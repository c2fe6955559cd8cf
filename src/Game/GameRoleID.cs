namespace Game
{
    /// <summary>
    /// Tallenor is 0, so a default-initialised field reads as Tallenor.
    /// </summary>
    public enum GameRoleID
    {
        Tallenor = 0,
        Clinic = 1
    }
}
