/*
 * Wraps a saved data object that holds one flag; reads go straight to the data, and every write
 * saves at once.
 */
namespace ZenmeNia
{
    using TabTale;

    /// <summary>
    /// Records kept for the whole game, saved under "tallenorGlobalRecord": whether the first-time
    /// flow is over.
    /// </summary>
    public class TallenorGlobalRecordModel : StateModel<TallenorGlobalRecordData>
    {
        public bool FirstTimeFlowOver
        {
            get { return _data.firstTimeFlowOver; }
            set
            {
                // Saves on every set, even when the value is unchanged.
                _data.firstTimeFlowOver = value;
                Save();
            }
        }
    }

    public class TallenorGlobalRecordData : IStateData
    {
        public bool firstTimeFlowOver;

        public string GetStateName()
        {
            return "tallenorGlobalRecord";
        }

        public string ToLogString()
        {
            return GetStateName() + ": first-time flow over " + firstTimeFlowOver;
        }

        public IStateData Clone()
        {
            // The flag is copied into a new data object.
            return new TallenorGlobalRecordData { firstTimeFlowOver = firstTimeFlowOver };
        }
    }
}
