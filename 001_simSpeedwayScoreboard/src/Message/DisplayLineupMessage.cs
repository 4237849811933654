/*
 * Sets the scoreboard's DisplayLineup flag; in TimingTests a later heat start turns that flag off
 * again.
 */
using System;
using System.Runtime.Serialization;

namespace simSpeedwayScoreboard.Message
{
    [Serializable]
    [DataContract]
    public class DisplayLineupMessage : EventMessage
    {
        public override EventMessageType MessageType => EventMessageType.DisplayLineup;
        [DataMember]
        public bool DisplayLineup { get; set; }
    }
}
