namespace Game
{
    /// <summary>
    /// Explicit values 0 to 6 in step order. None (0) is the unset value.
    /// </summary>
    public enum ContestStep
    {
        None = 0,
        SelectScene = 1,   //选舞台
        Catwalk = 2,       //T台
        ApplyFilter = 3,   //滤镜
        Sticker = 4,       //贴纸
        Vote = 5,          //投票
        Result = 6         //颁奖
    }

}
