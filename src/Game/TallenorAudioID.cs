/*
 * Sparse ids: a button click is 1000 plus its number (18 gives 1018), and contest taps start at
 * 2001.
 */
namespace Game
{
    public enum TallenorAudioID
    {
        None = 0,

        Button_Click_01 = 1001,
        Button_Click_02 = 1002,
        Button_Click_18 = 1018,

        Contest_Tap_Type = 2001,
        Contest_Tap_Step = 2002,
    }
}
