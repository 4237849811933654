/*
 * Checks XML round trips of a message list and of a scoreboard, and that CosmosEntry wraps each
 * message kind and throws for any other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using simSpeedwayScoreboard.Message;
using Xunit;

namespace simSpeedwayScoreboard.Tests
{
    public class StorageTests
    {
        /// <summary>
        /// One message of each kind, listed in EventMessageType's declared order so the loaded
        /// kinds can be compared with Enum.GetValues.
        /// </summary>
        private static List<IEventMessage> OneOfEveryType() => new List<IEventMessage>
        {
            Meeting.TeamSetup(),
            new HeatResultMessage { HeatNumber = 1, First = HelmetColour.Red, Second = HelmetColour.White },
            new HeatStartMessage { DateTime = Meeting.T0 },
            new PassingMessage { TransponderID = 1001, Hits = 30, Signal = 80, HasSignalWarning = true, DateTime = Meeting.T0 },
            new RiderReplacementMessage { HeatNumber = 2, HelmetColour = HelmetColour.Yellow, RiderId = "A3" },
            new DisplayRiderLapsMessage { DisplayRiderLaps = true },
            new TransponderOverrideMessage { HeatNumber = 2, ReplacedTransponderID = 1006, ReplacingTransponderID = 1003 },
            new DetectorEnableMessage { IsDetectorEnabled = true },
            new PracticeModeMessage { IsPracticeMode = true },
            new DisplayLineupMessage { DisplayLineup = true }
        };

        [Fact]
        public void MessageListOfEveryTypeAndScoreboardComeBackEqual()
        {
            var messages = OneOfEveryType();
            var xml = ScoreBoardHelpers.SerializeToXml(messages);

            var loaded = ScoreBoardHelpers.DeserializeFromXml<List<IEventMessage>>(xml);

            // Each message must load back as its own class, because MessageType comes from the
            // class and is not stored.
            Assert.Equal(Enum.GetValues<EventMessageType>(), loaded.Select(x => x.MessageType));
            // Serializing the loaded list again must give identical XML, so no stored member is
            // lost or changed.
            Assert.Equal(xml, ScoreBoardHelpers.SerializeToXml(loaded));

            // The stray 1003 passing at 70 s makes Generate offer suggestions, so the board's XML
            // carries nested event messages.
            var scoreboard = new Meeting().Start(Meeting.T0).Race(0, 15, 2001, 1001).Pass(1003, 70).Generate();
            var boardXml = ScoreBoardHelpers.SerializeToXml(scoreboard);
            var board = ScoreBoardHelpers.DeserializeFromXml<Scoreboard>(boardXml);

            Assert.NotEmpty(board.SuggestedMessages);
            Assert.Equal(scoreboard.Score.ToString(), board.Score.ToString());
            Assert.Equal(boardXml, ScoreBoardHelpers.SerializeToXml(board));
        }

        private class UnknownMessage : IEventMessage
        {
            /// <summary>
            /// A kind outside the enum, used to reach the constructor's ArgumentException.
            /// </summary>
            public EventMessageType MessageType => (EventMessageType)99;
            public DateTime DateTime { get; set; }
        }

        [Fact]
        public void CosmosEntryWrapsEveryTypeAndRefusesAnUnknownOne()
        {
            foreach (var message in OneOfEveryType())
            {
                var entry = new CosmosEntry(message);

                // The wrapper copies the kind and holds the very same message object.
                Assert.Equal(message.MessageType, entry.EventMessageType);
                Assert.Same(message, entry.eventMessage);
            }

            Assert.Throws<ArgumentException>(() => new CosmosEntry(new UnknownMessage()));
        }
    }
}
