/*
 * Puts rider RiderId into the given helmet colour of heat HeatNumber, which changes that heat's
 * RiderIds and the current heat's riders.
 */
using System;
using System.Runtime.Serialization;

namespace simSpeedwayScoreboard.Message
{
    [Serializable]
    [DataContract]
    public class RiderReplacementMessage : EventMessage
    {
        public override EventMessageType MessageType => EventMessageType.RiderReplacement;
        [DataMember]
        public int HeatNumber { get; set; }
        [DataMember]
        public HelmetColour HelmetColour { get; set; }
        [DataMember]
        public string RiderId { get; set; }
    }
}
