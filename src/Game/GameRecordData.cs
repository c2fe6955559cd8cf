/*
 * State record that holds a single save string under the fixed state name "GameRecordState", with
 * a copy method and log text for it.
 */
namespace Game
{
    public class GameRecordData : TabTale.IStateData 
    {
        public string SaveStr = string.Empty;

        public string GetStateName()
        {
            return "GameRecordState";
        }

        public override string ToString()
        {
            return "GameRecordState: SaveStr=" + SaveStr;
        }

        public string ToLogString()
        {
            return this.ToString();
        }

        /// <summary>
        /// Strings are immutable, so the copy and the original sharing SaveStr cannot see each
        /// other's later reassignments.
        /// </summary>
        public TabTale.IStateData Clone()
        {
            return new GameRecordData
            {
                SaveStr = SaveStr
            };
        }
    }
}
