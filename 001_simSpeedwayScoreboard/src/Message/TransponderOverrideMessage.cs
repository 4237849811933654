using System;
using System.Runtime.Serialization;

namespace simSpeedwayScoreboard.Message
{
    /// <summary>
    /// In heat HeatNumber only, crossings of ReplacingTransponderID count for the rider whose
    /// own transponder is ReplacedTransponderID.
    /// </summary>
    [Serializable]
    [DataContract]
    public class TransponderOverrideMessage : EventMessage
    {
        public override EventMessageType MessageType => EventMessageType.TransponderOverride;
        [DataMember]
        public int HeatNumber { get; set; }
        [DataMember]
        public uint ReplacedTransponderID { get; set; }
        [DataMember]
        public uint ReplacingTransponderID { get; set; }
    }
}
