/*
 * Carries the on-or-off switch that TimingTests sees copied into the scoreboard's DisplayRiderLaps
 * flag.
 */
using System;
using System.Runtime.Serialization;

namespace simSpeedwayScoreboard.Message
{
    [Serializable]
    [DataContract]
    public class DisplayRiderLapsMessage : EventMessage
    {
        public override EventMessageType MessageType => EventMessageType.DisplayRiderLaps;
        [DataMember]
        public bool DisplayRiderLaps { get; set; }
    }
}
