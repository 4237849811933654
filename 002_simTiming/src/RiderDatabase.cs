using System.IO;
using simSpeedwayScoreboard;

namespace simTiming
{
    /// <summary>
    /// Rider names by transponder, synced from a riders file: a List&lt;Rider&gt; saved with
    /// ScoreBoardHelpers.SerializeToXml.
    /// </summary>
    public class RiderDatabase
    {
        private readonly Dictionary<uint, string> riderNames = new Dictionary<uint, string>();

        public DateTime lastSyncTime;

        /// <summary>
        /// Maps each rider's transponder, and a second one where it is not zero, to the rider's name.
        /// </summary>
        public void Sync(string path)
        {
            var riders = ScoreBoardHelpers.DeserializeFromXml<List<Rider>>(File.ReadAllText(path));
            riderNames.Clear();
            foreach (var rider in riders)
            {
                riderNames[rider.TransponderID] = rider.Name;
                if (rider.TransponderID2 != 0)
                {
                    riderNames[rider.TransponderID2] = rider.Name;
                }
            }
            lastSyncTime = DateTime.Now;
        }

        /// <summary>
        /// The number of transponder mappings.
        /// </summary>
        public int GetRiderCount()
        {
            return riderNames.Count;
        }

        /// <summary>
        /// An unknown transponder gives an empty name.
        /// </summary>
        public string GetRiderName(uint transponderID)
        {
            return riderNames.TryGetValue(transponderID, out var name) ? name : string.Empty;
        }
    }
}
