/*
 * Checks the fastest-lap fun fact and practice mode by replaying built message lists through
 * Generate.
 */
using System.Linq;
using simSpeedwayScoreboard.Message;
using Xunit;

namespace simSpeedwayScoreboard.Tests
{
    public class FunFactAndPracticeTests
    {
        [Fact]
        public void FastestLapNamesTheHeatTheLapWasRiddenIn()
        {
            // Home1 laps 15 s in heat 1 and 12 s in heat 6.
            var meeting = new Meeting().Start(Meeting.T0)
                .Race(0, 15, 1001, 1002, 2001, 2002)
                .Result(1, HelmetColour.Red, HelmetColour.Blue, HelmetColour.White, HelmetColour.Yellow);
            // Heats 2 to 5 get a result with only red placed, so the meeting reaches heat 6
            // without any more laps being ridden.
            for (int heat = 2; heat <= 5; heat++)
            {
                meeting.Result(heat, HelmetColour.Red);
            }

            // Heat 6 starts at T0 + 1000 s, and 1001's first passing at 1012 s makes a 12 s lap,
            // which beats its 15 s laps in heat 1.
            var scoreboard = meeting.Start(Meeting.T0.AddSeconds(1000)).Race(1000, 12, 1001).Result(6, HelmetColour.Red).Generate();

            // Exactly one fun fact is expected, and it names heat 6, not heat 1.
            Assert.Equal("This meeting's fastest lap is 12 currently held by Home1 in heat 6", Assert.Single(scoreboard.FunFacts));
        }

        [Fact]
        public void PracticeModeGathersPassingsPerTransponderAndHeatStartsAddTheirTime()
        {
            // Passings at 20, 21 and 40 s come before the start at 50 s and one at 60 s comes
            // after it; all of them are kept.
            var meeting = new Meeting().Add(new PracticeModeMessage { IsPracticeMode = true })
                .Pass(1001, 20).Pass(2001, 21).Pass(1001, 40)
                .Start(Meeting.T0.AddSeconds(50))
                .Pass(1001, 60);

            var scoreboard = meeting.Generate();

            Assert.True(scoreboard.isPracticeMode);
            // A start in practice mode leaves heat 1 not started.
            Assert.Equal(HeatStatus.notstarted, scoreboard.Heats[1].HeatStatus);
            // 1001 has 20, 40 and 60 from its own passings and 50 from the start; 2001 has 21 and
            // 50.
            Assert.Equal(new[] { 20.0, 40, 50, 60 }, scoreboard.Practicers.Single(x => x.TransponderID == 1001).PassingTimes.Select(x => (x - Meeting.T0).TotalSeconds));
            Assert.Equal(new[] { 21.0, 50 }, scoreboard.Practicers.Single(x => x.TransponderID == 2001).PassingTimes.Select(x => (x - Meeting.T0).TotalSeconds));

            // Turning practice mode off empties the practicers.
            Assert.Empty(meeting.Add(new PracticeModeMessage { IsPracticeMode = false }).Generate().Practicers);
        }
    }
}
