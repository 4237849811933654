/*
 * Turns practice mode on or off; while it is on, passings are gathered per transponder, and
 * turning it off empties Practicers.
 */
using System;
using System.Runtime.Serialization;

namespace simSpeedwayScoreboard.Message
{
    [Serializable]
    [DataContract]
    public class PracticeModeMessage : EventMessage
    {
        public override EventMessageType MessageType => EventMessageType.PracticeMode;
        [DataMember]
        public bool IsPracticeMode { get; set; }
    }
}
