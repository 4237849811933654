using System;
using System.Runtime.Serialization;

namespace simSpeedwayScoreboard.Message
{
    /// <summary>
    /// Each message class fixes its own MessageType, so only DateTime is stored here.
    /// </summary>
    [Serializable]
    [DataContract]
    public abstract class EventMessage : IEventMessage
    {
        public abstract EventMessageType MessageType { get; }
        [DataMember]
        public DateTime DateTime { get; set; }
    }
}
