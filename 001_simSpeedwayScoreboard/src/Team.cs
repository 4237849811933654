/*
 * One side of a team meeting: its name and its team positions linked to rider ids, as the home or
 * away links of a Setup message give them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace simSpeedwayScoreboard
{
    [Serializable]
    [DataContract]
    public class Team
    {
        [DataMember]
        public string Name { get; set; }
        /// <summary>
        /// Team position to RiderId.
        /// </summary>
        [DataMember]
        public Dictionary<int, string> RiderLinks { get; set; } = new Dictionary<int, string>();
    }
}
