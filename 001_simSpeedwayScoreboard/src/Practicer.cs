/*
 * A serializable record of one transponder ID and the list of times it was recorded passing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace simSpeedwayScoreboard
{
    [Serializable]
    [DataContract]
    public class Practicer
    {
        [DataMember]
        public uint TransponderID { get; set; }
        [DataMember]
        public List<DateTime> PassingTimes { get; set; } = new List<DateTime>();
    }
}
