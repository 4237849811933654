/*
 * Checks how HeatResult and RiderReplacement messages shape a heat, the overall score and the
 * replacement candidates.
 */
using System;
using System.Linq;
using simSpeedwayScoreboard.Message;
using Xunit;

namespace simSpeedwayScoreboard.Tests
{
    public class ResultTests
    {
        [Fact]
        public void HeatResultScoresTheHeatAndMovesToTheNextHeat()
        {
            // Timing order A1, H1, A2, H2 is White, Red, Yellow, Blue in heat 1, which matches the
            // official result.
            var scoreboard = new Meeting().Start(Meeting.T0)
                .Race(0, 15, 2001, 1001, 2002, 1002)
                .Result(1, HelmetColour.White, HelmetColour.Red, HelmetColour.Yellow, HelmetColour.Blue)
                .Generate();
            var heat = scoreboard.Heats[1];

            Assert.Equal(HeatStatus.run, heat.HeatStatus);
            Assert.Equal(new[] { HelmetColour.White, HelmetColour.Red, HelmetColour.Yellow, HelmetColour.Blue },
                Enumerable.Range(1, 4).Select(x => heat.Result[x].HelmetColour));
            // Places one to four give 3, 2, 1 and 0 points, so away gets 3 + 1 = 4 and home gets 2
            // + 0 = 2, with home shown first.
            Assert.Equal("Score: 2 - 4", heat.Score.ToString());
            Assert.Equal("Score: 2 - 4", scoreboard.Score.ToString());
            Assert.Contains("-- Result: Score: 2 - 4 --", heat.ToString());
            // After heat 1 is run the current heat becomes 2, and since no heat is running the
            // in-progress display shows transparent colours and null names.
            Assert.Equal(2, scoreboard.CurrentHeatNumber);
            Assert.All(scoreboard.InProgressResultColour, x => Assert.Equal("#00000000", x));
            Assert.All(scoreboard.InProgressResultName, Assert.Null);
        }

        [Fact]
        public void OfficialResultPlacesARiderWithADeadTransponder()
        {
            // Yellow's transponder is dead: the timing sees only Red, Blue and White.
            var scoreboard = new Meeting().Start(Meeting.T0)
                .Race(0, 15, 1001, 1002, 2001)
                .Result(1, HelmetColour.Red, HelmetColour.Yellow, HelmetColour.Blue, HelmetColour.White)
                .Generate();
            // Timing sees Red at 60 s, Blue at 60.5 s and White at 61 s, but the result puts
            // Yellow second.
            var result = scoreboard.Heats[1].Result;

            // The placed rider with no laps gets a zero race time, while Blue keeps its timed 60.5
            // s; home scores 3 + 1 and away 2 + 0.
            Assert.Equal("A2", result[2].RiderID);
            Assert.Equal(TimeSpan.Zero, result[2].RaceTime);
            Assert.Equal(HelmetColour.Blue, result[3].HelmetColour);
            Assert.Equal(TimeSpan.FromSeconds(60.5), result[3].RaceTime);
            Assert.Equal("Score: 4 - 2", scoreboard.Score.ToString());
        }

        [Fact]
        public void DnfPlaceIsAbsentEvenWhereTheTimingPutARider()
        {
            var scoreboard = new Meeting().Start(Meeting.T0)
                .Race(0, 15, 2001, 1001, 2002, 1002)
                .Result(1, HelmetColour.Red, HelmetColour.DNF, HelmetColour.Blue)
                .Generate();
            var result = scoreboard.Heats[1].Result;

            // Place 2 is DNF and place 4 is not given, so only keys 1 and 3 exist, and A1, timed
            // first, is dropped.
            Assert.Equal(new[] { 1, 3 }, result.Keys.OrderBy(x => x));
            Assert.Equal(HelmetColour.Red, result[1].HelmetColour);
            Assert.Equal("Score: 4 - 0", scoreboard.Score.ToString());
        }

        [Fact]
        public void ReplacementChangesTheHeatRiderAndCandidatesComeFromTheColoursTeam()
        {
            // No heat is started; the replacement message alone puts H5 in blue for heat 1.
            var scoreboard = new Meeting()
                .Add(new RiderReplacementMessage { HeatNumber = 1, HelmetColour = HelmetColour.Blue, RiderId = "H5" })
                .Generate();

            Assert.Equal("H5", scoreboard.Heats[1].RiderIds[HelmetColour.Blue]);
            Assert.Equal("Home5", scoreboard.CurrentHeatRiders[HelmetColour.Blue].Name);
            // Candidates come from the team that owns the colour in the heat: red gives home
            // riders, yellow gives away riders, and white gives seven.
            Assert.All(scoreboard.GetReplacementRiders(HelmetColour.Red).Values, x => Assert.StartsWith("H", x.RiderId));
            Assert.All(scoreboard.GetReplacementRiders(HelmetColour.Yellow).Values, x => Assert.StartsWith("A", x.RiderId));
            Assert.Equal(7, scoreboard.GetReplacementRiders(HelmetColour.White).Count);
        }
    }
}
