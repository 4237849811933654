/*
 * One placed entry in a heat result: helmet colour, rider id, and a race time that defaults to
 * zero.
 */
using System;
using System.Runtime.Serialization;

namespace simSpeedwayScoreboard
{
    [Serializable]
    [DataContract]
    public class ResultInfo
    {
        [DataMember]
        public HelmetColour HelmetColour { get; set; }
        [DataMember]
        public string RiderID { get; set; }
        [DataMember]
        public TimeSpan RaceTime { get; set; } = TimeSpan.Zero;
    }
}
