using System;
using System.Runtime.Serialization;

namespace simSpeedwayScoreboard.Message
{
    /// <summary>
    /// One crossing of the timing line; the warnings are set by whoever makes the passing.
    /// </summary>
    [Serializable]
    [DataContract]
    public class PassingMessage : EventMessage
    {
        public override EventMessageType MessageType => EventMessageType.Passing;
        [DataMember]
        public uint TransponderID { get; set; }
        [DataMember]
        public int Hits { get; set; }
        [DataMember]
        public int Signal { get; set; }
        [DataMember]
        public bool HasHitsWarning { get; set; }
        [DataMember]
        public bool HasSignalWarning { get; set; }
        [DataMember]
        public bool HasBatteryWarning { get; set; }
    }
}
