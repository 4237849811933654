/*
 * Checks the mending messages Generate suggests when an unexpected rider crosses the line, and how
 * an applied TransponderOverride counts the borrowed transponder's passings.
 */
using System.Linq;
using simSpeedwayScoreboard.Message;
using Xunit;

namespace simSpeedwayScoreboard.Tests
{
    public class SuggestionTests
    {
        /// <summary>
        /// Heat 1 resulted, heat 2 (H6 red, H7 blue, A6 white, A7 yellow) started at 300 s.
        /// </summary>
        private static Meeting HeatTwoStarted() => new Meeting().Start(Meeting.T0)
            .Race(0, 15, 2001, 1001, 2002, 1002)
            .Result(1, HelmetColour.White, HelmetColour.Red, HelmetColour.Yellow, HelmetColour.Blue)
            .Start(Meeting.T0.AddSeconds(300));

        [Fact]
        public void UnexpectedRidersGetSuggestionsForTheirTeamsUndetectedHelmets()
        {
            // In heat 1 only H1 is seen from the lineup, while H3 and A3 are not in the heat, so
            // blue, white and yellow go undetected.
            var scoreboard = new Meeting().Start(Meeting.T0).Pass(1001, 12).Pass(1003, 13).Pass(2003, 14).Generate();

            // Each unexpected rider gets a replacement suggestion and a transponder suggestion for
            // every undetected colour of their own team: Home3 pairs only with blue, Away3 with
            // white and yellow.
            Assert.Equal(new[]
            {
                "Replace blue with Home3", "Use Home3's transponder for Home2",
                "Replace white with Away3", "Use Away3's transponder for Away1",
                "Replace yellow with Away3", "Use Away3's transponder for Away2"
            }, scoreboard.SuggestedMessages.Select(x => x.Description));
            var replacement = Assert.IsType<RiderReplacementMessage>(scoreboard.SuggestedMessages[0].eventMessage);
            Assert.Equal((1, HelmetColour.Blue, "H3"), (replacement.HeatNumber, replacement.HelmetColour, replacement.RiderId));
            var transponderOverride = Assert.IsType<TransponderOverrideMessage>(scoreboard.SuggestedMessages[1].eventMessage);
            // The override lends 1003 in heat 1 in place of H2's transponder 1002.
            Assert.Equal((1, 1002u, 1003u), (transponderOverride.HeatNumber, transponderOverride.ReplacedTransponderID, transponderOverride.ReplacingTransponderID));
        }

        [Fact]
        public void SuggestedTransponderOverrideCountsTheBorrowedTransponderForTheRider()
        {
            // Home6 rides heat 2 with Home3's transponder 1003 on the bike.
            var meeting = HeatTwoStarted().Pass(1003, 312);
            var suggestion = meeting.Generate().SuggestedMessages.Single(x => x.Description == "Use Home3's transponder for Home6");

            // After the override, 1003 rides for red and finishes its fourth lap first, at T0 +
            // 360 s.
            var scoreboard = meeting.Add(suggestion.eventMessage).Race(300, 15, 1003, 1007, 2006, 2007).Generate();

            // All four laps go to H6 in heat 2, and red counts as detected even though 1006 never
            // passed.
            Assert.Equal(4, scoreboard.Riders.Single(x => x.RiderId == "H6").Laps[2].Count);
            Assert.Equal("H6", scoreboard.Heats[2].Result[1].RiderID);
            Assert.Equal(TransponderStatus.Detected, scoreboard.Heats[2].TransponderStatus[HelmetColour.Red]);
        }

        [Fact]
        public void TransponderOverrideAppliesOnlyInItsOwnHeat()
        {
            // Home3 rides heat 3 as red on the transponder that heat 2 lent to Home6.
            var scoreboard = HeatTwoStarted()
                .Add(new TransponderOverrideMessage { HeatNumber = 2, ReplacedTransponderID = 1006, ReplacingTransponderID = 1003 })
                .Result(2, HelmetColour.Red)
                .Start(Meeting.T0.AddSeconds(600))
                .Race(600, 15, 1003)
                .Generate();

            // The override names heat 2, so in heat 3 the laps on 1003 stay with H3 and H6 gets no
            // heat-3 laps.
            Assert.Equal(4, scoreboard.Riders.Single(x => x.RiderId == "H3").Laps[3].Count);
            Assert.False(scoreboard.Riders.Single(x => x.RiderId == "H6").Laps.ContainsKey(3));
        }
    }
}
