namespace ZenmeNia
{
    using Game;

    /// <summary>
    /// Names a button for TallenorUIButtonTriggerClickSignal: First is its id, Second its key; a
    /// button named by key alone has the id None.
    /// </summary>
    public class TallenorUIButtonIDProperty : Pair<TallenorUIButtonID, string>
    {
        public TallenorUIButtonIDProperty(string key) : base(TallenorUIButtonID.None, key)
        {
        }
    }
}
