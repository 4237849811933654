/*
 * Carries only its time; it starts the current heat, and in practice mode that time is added to
 * the practicers' passing times.
 */
using System;
using System.Runtime.Serialization;

namespace simSpeedwayScoreboard.Message
{
    [Serializable]
    [DataContract]
    public class HeatStartMessage : EventMessage
    {
        public override EventMessageType MessageType => EventMessageType.HeatStart;
    }
}
