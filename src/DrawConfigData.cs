/*
 * Maps a zero-based gesture index to one of ten short gesture names, and returns an empty string
 * for any index outside the list.
 */
using System.Collections.Generic;

public class DrawConfigData
{
    private int count;

    private List<string> names = new List<string>()
        {
            "v", "o", "one", "l", "slash", "c", "z", "fish", "m", "w"
        };
    public DrawConfigData()
    {
        count = names.Count;
    }

    public string GetGesturesName(int index)
    {
        if (index < 0 || index >= count)
        {
            return string.Empty;
        }
        return names[index];
    }

}
