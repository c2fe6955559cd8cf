namespace Game.Clinic
{
    /// <summary>
    /// Explicit values 1 to 8 fix each tool's number. None (0) means no tool.
    /// </summary>
    public enum ClinicItemId
    {
        None = 0,
        Injector = 1,       //打针
        Thermometer = 2,    //体温
        Stethoscope = 3,    //听音
        Pill = 4,           //吃药
        Spray = 5,          //喷雾
        Cotton = 6,         //涂药
        IceBag = 7,         //冰袋
        Perspective = 8,    //透视
    }
}
