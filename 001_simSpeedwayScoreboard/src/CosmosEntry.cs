/*
 * Wraps one event message in a serializable record. The message-taking constructor stamps a fresh
 * GUID id, casts the message into the single property that matches its MessageType, and records
 * that type. The eventMessage getter uses the stored type to hand back the same property. The
 * other nine message properties stay null, so EventMessageType must name the filled property for
 * the message to be read back.
 */
using System;
using System.Runtime.Serialization;
using simSpeedwayScoreboard.Message;

namespace simSpeedwayScoreboard
{
    [Serializable]
    [DataContract]
    public class CosmosEntry
    {
        /// <summary>
        /// Gets a new GUID id but leaves every message property null and EventMessageType at its
        /// default, so eventMessage can only return something once a property and the type have
        /// been set.
        /// </summary>
        public CosmosEntry()
        {
            id = Guid.NewGuid().ToString();

        }
        public CosmosEntry(IEventMessage s)
        {
            id = Guid.NewGuid().ToString();
            // Each cast relies on MessageType agreeing with the runtime class; a message whose
            // MessageType disagrees with its class throws InvalidCastException here.
            switch (s.MessageType)
            {
                case EventMessageType.Setup:
                    setupMessage = (SetupMessage)s;
                    break;
                case EventMessageType.HeatResult:
                    heatResultMessage = (HeatResultMessage)s;
                    break;
                case EventMessageType.HeatStart:
                    heatStartMessagMessage = (HeatStartMessage)s;
                    break;
                case EventMessageType.Passing:
                    passingMessage = (PassingMessage)s;
                    break;
                case EventMessageType.RiderReplacement:
                    riderReplacemntMessage = (RiderReplacementMessage)s;
                    break;
                case EventMessageType.DisplayRiderLaps:
                    displayRiderLapsMessage = (DisplayRiderLapsMessage)s;
                    break;
                case EventMessageType.TransponderOverride:
                    transponderOverrideMesage = (TransponderOverrideMessage)s;
                    break;
                case EventMessageType.DetectorEnable:
                    DetectorEnableMessage = (DetectorEnableMessage)s;
                    break;
                case EventMessageType.PracticeMode:
                    practiceModeMessage = (PracticeModeMessage)s;
                    break;
                case EventMessageType.DisplayLineup:
                    displayLineupMessage = (DisplayLineupMessage)s;
                    break;
                default:
                    // A type outside these ten cases throws before EventMessageType is assigned,
                    // so no entry is created with an unknown type.
                    throw new ArgumentException("Unknown message type", "MessageType");

            }
            // Assigned only after a property has been filled, so the stored type always names a
            // property that holds the message; eventMessage depends on this pairing.
            EventMessageType = s.MessageType;
        }


        /// <summary>
        /// Both constructors assign a new GUID string, so two entries built from the same message
        /// still get different ids.
        /// </summary>
        [DataMember]
        public string id { get; set; }
        [DataMember]
        public string EventID { get; set; }
        [DataMember]
        public string ActiveEventID { get; set; }
        [DataMember]
        public EventMessageType EventMessageType { get; set; }

        [DataMember]
        public HeatResultMessage heatResultMessage { get; set; }
        [DataMember]
        public HeatStartMessage heatStartMessagMessage { get; set; }
        [DataMember]
        public PassingMessage passingMessage { get; set; }
        [DataMember]
        public RiderReplacementMessage riderReplacemntMessage { get; set; }
        [DataMember]
        public SetupMessage setupMessage { get; set; }
        [DataMember]
        public DisplayRiderLapsMessage displayRiderLapsMessage { get; set; }
        [DataMember]
        public TransponderOverrideMessage transponderOverrideMesage { get; set; }
        [DataMember]
        public DetectorEnableMessage DetectorEnableMessage { get; set; }
        [DataMember]
        public PracticeModeMessage practiceModeMessage { get; set; }
        [DataMember]
        public DisplayLineupMessage displayLineupMessage { get; set; }

        public IEventMessage eventMessage
        {
            get
            {
                // Reads back whichever property the stored type names. An unrecognised value falls
                // through to null here, whereas the constructor throws for one.
                switch (EventMessageType)
                {
                    case EventMessageType.Setup:
                        return setupMessage;
                    case EventMessageType.HeatResult:
                        return heatResultMessage;
                    case EventMessageType.HeatStart:
                        return heatStartMessagMessage;
                    case EventMessageType.Passing:
                        return passingMessage;
                    case EventMessageType.RiderReplacement:
                        return riderReplacemntMessage;
                    case EventMessageType.DisplayRiderLaps:
                        return displayRiderLapsMessage;
                    case EventMessageType.TransponderOverride:
                        return transponderOverrideMesage;
                    case EventMessageType.DetectorEnable:
                        return DetectorEnableMessage;
                    case EventMessageType.PracticeMode:
                        return practiceModeMessage;
                    case EventMessageType.DisplayLineup:
                        return displayLineupMessage;
                }
                return null;
            }
        }
    }
}
