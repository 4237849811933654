/*
 * A serializable pair of one lap's time and its LapData value.
 */
using System;
using System.Runtime.Serialization;

namespace simSpeedwayScoreboard
{
    [Serializable]
    [DataContract]
    public class Lap
    {
        [DataMember]
        public TimeSpan LapTime { get; set; }
        [DataMember]
        public LapDataEnum LapData { get; set; }
    }
}
