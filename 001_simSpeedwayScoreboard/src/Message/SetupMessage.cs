/*
 * Describes a meeting: the riders with their transponders, plus either two teams with
 * position-to-rider links or, when isIndividual or isPeterCraven is set, a single individual list.
 * In SetupTests a team setup gives 16 heats, with the first 14 filled from the links, and an
 * individual setup gives 22 heats, with the first 20 filled. A later Setup relinks every heat
 * instead of adding heats.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace simSpeedwayScoreboard.Message
{
    [Serializable]
    [DataContract]
    public class SetupMessage : EventMessage
    {
        public override EventMessageType MessageType => EventMessageType.Setup;
        [DataMember]
        public bool isIndividual { get; set; }
        [DataMember]
        public bool isPeterCraven { get; set; }
        [DataMember]
        public List<Rider> Riders { get; set; } = new List<Rider>();
        [DataMember]
        public string HomeTeamName { get; set; }
        [DataMember]
        public string AwayTeamName { get; set; }
        /// <summary>
        /// Team position to RiderId, as Team.RiderLinks.
        /// </summary>
        [DataMember]
        public Dictionary<int, string> HomeRiderLinks { get; set; } = new Dictionary<int, string>();
        [DataMember]
        public Dictionary<int, string> AwayRiderLinks { get; set; } = new Dictionary<int, string>();
        [DataMember]
        public Dictionary<int, string> IndividualRiderLinks { get; set; } = new Dictionary<int, string>();
    }
}
