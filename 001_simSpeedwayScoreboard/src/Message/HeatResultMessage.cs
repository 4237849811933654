/*
 * Records a heat's official finishing order by helmet colour, from first to sixth. In the tests a
 * result marks its heat run, scores it and moves the current heat on. A place given as DNF is left
 * out of the heat's result, and no rider is moved up to fill it.
 */
using System;
using System.Runtime.Serialization;

namespace simSpeedwayScoreboard.Message
{
    /// <summary>
    /// A place left unset reads as DNF.
    /// </summary>
    [Serializable]
    [DataContract]
    public class HeatResultMessage : EventMessage
    {
        public override EventMessageType MessageType => EventMessageType.HeatResult;
        [DataMember]
        public int HeatNumber { get; set; }
        [DataMember]
        public HelmetColour First { get; set; }
        [DataMember]
        public HelmetColour Second { get; set; }
        [DataMember]
        public HelmetColour Third { get; set; }
        [DataMember]
        public HelmetColour Fourth { get; set; }
        [DataMember]
        public HelmetColour Fith { get; set; }
        [DataMember]
        public HelmetColour Sixth { get; set; }
    }
}
