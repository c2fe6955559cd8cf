/*
 * Bit flags for dress layers. Head bits fill 0x01 to 0x40, Top bits start at 0x100 and Bottom bits
 * at 0x1000, so combining any of them with | keeps every layer distinct.
 */
namespace Game
{
    [System.Flags]
    public enum TallenorDressCoverLayer
    {
        None = 0x00000000,

        Head_Skin = 0x00000001,
        Head_Eyeball = 0x00000002,
        Head_Eyelash = 0x00000004,
        Head_Hair = 0x00000008,
        Head_Hat = 0x00000010,
        Head_Glasses = 0x00000020,
        Head_Earring = 0x00000040,


        /// <summary>
        /// Top_Leotards below is Top_Skin_Body | Top_Skin_Arm, which is 0x300.
        /// </summary>
        Top_Skin_Body = 0x00000100,
        Top_Skin_Arm = 0x00000200,
        Top_Skin_Hand = 0x00000400,
        Top_Gloves = 0x00000800,

        Bottom_Skin_Leg = 0x00001000,
        Bottom_Skirt = 0x00002000,
        //-----------------以下是特殊layer预设---------------

        Top_Leotards = Top_Skin_Body | Top_Skin_Arm,

    }
}
