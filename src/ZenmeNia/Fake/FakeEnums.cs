namespace ZenmeNia.Fake
{
    /// <summary>
    /// These are separate types from the Game enums of the same names, and their values differ:
    /// Button_Click_01 is 1 here but 1001 in Game.TallenorAudioID.
    /// </summary>
    public enum TallenorAudioID
    {
        None,
        Button_Click_01,
    }

    public enum TallenorLanguage
    {
        English,
        ChineseSimplified,
        Japanese,
        Korean,
        ChineseTraditional,
        Russia,
        French,
        Italien,
        German,
        Spanish,
        Portuguese
    }

    public enum TallenorRoleBoneID
    {
        None,

        Root,
        Head,
        Body,
    }

    public enum TallenorRoleRendererID
    {
        None,

        Head,
        Body,

        Eyelash,
        EyeBall,
        EyeBrow,
    }

    public enum TallenorSceneID
    {
        None,
        CoverPage,
        Map,
    }

    /// <summary>
    /// Common_Back is 3 here but 1 in Game.TallenorUIButtonID. Popup_Close is 4 here but 100 there.
    /// </summary>
    public enum TallenorUIButtonID
    {
        None,

        Fake_Back,
        Fake_Ok,

        Common_Back,
        Popup_Close,
    }
}
