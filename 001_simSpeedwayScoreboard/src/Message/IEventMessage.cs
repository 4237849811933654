/*
 * The common shape of every message: a fixed kind and a settable time.
 */
using System;

namespace simSpeedwayScoreboard.Message
{
    public interface IEventMessage
    {
        EventMessageType MessageType { get; }
        DateTime DateTime { get; set; }
    }
}
