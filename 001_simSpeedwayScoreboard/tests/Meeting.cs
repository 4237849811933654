/*
 * A test helper that builds a message list by chained calls. The constructor adds a team Setup and
 * a DetectorEnable message, and each builder method appends messages and returns the same Meeting.
 * Generate replays everything collected so far, so a test can generate, add more messages and
 * generate again.
 */
using System;
using System.Collections.Generic;
using simSpeedwayScoreboard.Message;

namespace simSpeedwayScoreboard.Tests
{
    /// <summary>
    /// Builds the messages an operator's app sends: home riders H1-H7 on transponders 1001-1007,
    /// away riders A1-A7 on 2001-2007. Heat 1 is H1 red, H2 blue, A1 white, A2 yellow.
    /// </summary>
    public class Meeting
    {
        /// <summary>
        /// Fixed base time; Pass and Race take offsets in seconds from it, while Start takes a full
        /// DateTime.
        /// </summary>
        public static readonly DateTime T0 = new DateTime(2026, 6, 12, 19, 30, 0);

        public List<IEventMessage> Messages { get; } = new List<IEventMessage>();

        public static SetupMessage TeamSetup()
        {
            var setup = new SetupMessage { HomeTeamName = "Home", AwayTeamName = "Away" };
            // Rider i, for i from 1 to 7, gets ids Hi and Ai and transponders 1000 + i and 2000 +
            // i, and is linked at team position i.
            for (int i = 1; i <= 7; i++)
            {
                setup.Riders.Add(new Rider { RiderId = "H" + i, Name = "Home" + i, TransponderID = (uint)(1000 + i) });
                setup.Riders.Add(new Rider { RiderId = "A" + i, Name = "Away" + i, TransponderID = (uint)(2000 + i) });
                setup.HomeRiderLinks.Add(i, "H" + i);
                setup.AwayRiderLinks.Add(i, "A" + i);
            }
            return setup;
        }

        public Meeting(bool detectorOn = true)
        {
            Messages.Add(TeamSetup());
            Messages.Add(new DetectorEnableMessage { IsDetectorEnabled = detectorOn });
        }

        public Meeting Start(DateTime time)
        {
            Messages.Add(new HeatStartMessage { DateTime = time });
            return this;
        }

        public Meeting Pass(uint transponder, double secondsAfterT0)
        {
            Messages.Add(new PassingMessage { TransponderID = transponder, DateTime = T0.AddSeconds(secondsAfterT0) });
            return this;
        }

        /// <summary>
        /// Four laps for each transponder in order, each lap lapSeconds long, riders 0.5 s apart.
        /// </summary>
        public Meeting Race(double startSeconds, double lapSeconds, params uint[] transponders)
        {
            // Lap l of the rider at index i passes at startSeconds + l × lapSeconds + 0.5 i;
            // Race(0, 15, 2001, 1001) gives 2001 at 15, 30, 45 and 60 s and 1001 at 15.5, 30.5,
            // 45.5 and 60.5 s.
            for (int lap = 1; lap <= 4; lap++)
            {
                for (int i = 0; i < transponders.Length; i++)
                {
                    Pass(transponders[i], startSeconds + lap * lapSeconds + i * 0.5);
                }
            }
            return this;
        }

        public Meeting Result(int heatNumber, params HelmetColour[] places)
        {
            var message = new HeatResultMessage { HeatNumber = heatNumber };
            // Places past the given colours become DNF; only four places are set, so Fith and
            // Sixth keep their default, which is DNF.
            HelmetColour Place(int i) => i < places.Length ? places[i] : HelmetColour.DNF;
            message.First = Place(0);
            message.Second = Place(1);
            message.Third = Place(2);
            message.Fourth = Place(3);
            Messages.Add(message);
            return this;
        }

        public Meeting Add(IEventMessage message)
        {
            Messages.Add(message);
            return this;
        }

        public Scoreboard Generate() => ScoreBoardHelpers.Generate(Messages);
    }
}
