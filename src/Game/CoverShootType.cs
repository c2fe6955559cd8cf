namespace Game
{
    /// <summary>
    /// Explicit values 0 to 2. Fans (0) is the default for an unset field.
    /// </summary>
    public enum CoverShootType
    {
        Fans = 0,      //粉丝
        Training = 1,  //练习
        Judges = 2     //评委
    }
}
