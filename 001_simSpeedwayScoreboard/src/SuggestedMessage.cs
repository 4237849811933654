using System;
using System.Runtime.Serialization;
using simSpeedwayScoreboard.Message;

namespace simSpeedwayScoreboard
{
    /// <summary>
    /// A message the operator may send to mend the current heat, with the text that offers it.
    /// </summary>
    [Serializable]
    [DataContract]
    public class SuggestedMessage
    {
        [DataMember]
        public IEventMessage eventMessage { get; set; }
        [DataMember]
        public string Description { get; set; }
    }
}
