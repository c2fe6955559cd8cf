namespace Game.Rank
{
    /// <summary>
    /// The rivals of a season's rank. Rival index n (1-based) is PlayersName[n - 1] with the
    /// portrait "competitors/competitors_NN".
    /// </summary>
    public static class RankConfigData
    {
        public static readonly string[] PlayersName =
        {
            "Amber", "Bella", "Chloe", "Daisy", "Emma",
            "Fiona", "Grace", "Hazel", "Iris", "Jade",
            "Kate", "Lily", "Mia", "Nora", "Olivia",
        };
    }
}
