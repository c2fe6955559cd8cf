namespace Game.Contest
{
    /// <summary>
    /// Explicit values 0 to 2. Flexibility (0) is the default.
    /// </summary>
    public enum ContestType
    {
        Flexibility = 0,  //柔术
        Cyrwheel = 1,     //套环
        Trapze = 2        //吊带
    }
}
