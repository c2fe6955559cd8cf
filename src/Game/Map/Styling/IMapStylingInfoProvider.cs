namespace Game.Map.Styling{
    using ZenmeNia;

    /// <summary>
    /// Exposes a single TallenorSceneID. None is its unset value.
    /// </summary>
    public interface IMapStylingInfoProvider
    {
        TallenorSceneID StylingSceneId { get; }
    }
}
