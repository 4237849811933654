/*
 * Switches the detector on or off; TimingTests shows that heat starts and passings are dropped
 * while it is off.
 */
using System;
using System.Runtime.Serialization;

namespace simSpeedwayScoreboard.Message
{
    [Serializable]
    [DataContract]
    public class DetectorEnableMessage : EventMessage
    {
        public override EventMessageType MessageType => EventMessageType.DetectorEnable;
        [DataMember]
        public bool IsDetectorEnabled { get; set; }
    }
}
