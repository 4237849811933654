/*
 * Checks how a Setup message builds the riders, teams and heat lineups for team and individual
 * meetings.
 */
using System.Collections.Generic;
using System.Linq;
using simSpeedwayScoreboard.Message;
using Xunit;

namespace simSpeedwayScoreboard.Tests
{
    public class SetupTests
    {
        [Fact]
        public void TeamSetupLinksHeatsOneToFourteenByTheProgramme()
        {
            // The default Meeting carries the seven-a-side team setup from Meeting.TeamSetup.
            var scoreboard = new Meeting().Generate();

            Assert.True(scoreboard.isSetup);
            Assert.False(scoreboard.isIndividual);
            Assert.Equal("Home", scoreboard.HomeTeam.Name);
            Assert.Equal("Away", scoreboard.AwayTeam.Name);
            Assert.Equal(14, scoreboard.Riders.Count);
            // Fourteen heats are filled from the programme and two more stay empty, sixteen in
            // all.
            Assert.Equal(16, scoreboard.Heats.Count);
            // Values are expected in the order red, blue, white, yellow.
            Assert.Equal(new[] { "H1", "H2", "A1", "A2" }, scoreboard.Heats[1].RiderIds.Values);
            Assert.Equal(HelmetColour.Red, scoreboard.Heats[2].RiderIds.Single(x => x.Value == "H6").Key);
            Assert.Equal(new[] { "H4", "H6", "A4", "A7" }, scoreboard.Heats[14].RiderIds.Values);
            Assert.Empty(scoreboard.Heats[15].RiderIds);
            Assert.Empty(scoreboard.Heats[16].RiderIds);
            // No heat has started, so the current heat is 1 and its red rider is Home1.
            Assert.Equal("Home1", scoreboard.CurrentHeatRiders[HelmetColour.Red].Name);

            // A second Setup corrects the lineup and relinks every heat.
            var corrected = Meeting.TeamSetup();
            // Moving H5 into home position 1 puts H5 in H1's place in heat 1 once the second Setup
            // is replayed.
            corrected.HomeRiderLinks[1] = "H5";
            scoreboard = new Meeting().Add(corrected).Generate();

            Assert.Equal(new[] { "H5", "H2", "A1", "A2" }, scoreboard.Heats[1].RiderIds.Values);
            // Relinking replaces the heats instead of adding to them, so the count stays at 16.
            Assert.Equal(16, scoreboard.Heats.Count);
        }

        [Theory]
        [InlineData(true, false)]
        [InlineData(false, true)]
        public void EitherIndividualFlagGivesTwentyTwoHeatsFromSixteenRiders(bool isIndividual, bool isPeterCraven)
        {
            var setup = new SetupMessage { isIndividual = isIndividual, isPeterCraven = isPeterCraven };
            // Sixteen riders on transponders 3001 to 3016, each linked to the individual position
            // with the same number.
            for (int i = 1; i <= 16; i++)
            {
                setup.Riders.Add(new Rider { RiderId = "R" + i, Name = "Rider" + i, TransponderID = (uint)(3000 + i) });
                setup.IndividualRiderLinks.Add(i, "R" + i);
            }

            var scoreboard = ScoreBoardHelpers.Generate(new List<IEventMessage> { setup });

            Assert.True(scoreboard.isIndividual);
            Assert.Equal(isPeterCraven, scoreboard.isPeterCraven);
            // Twenty heats each take four riders from the individual programme and two more stay
            // empty, 22 in all; heat 2, for example, is positions 5, 7, 6 and 8.
            Assert.Equal(22, scoreboard.Heats.Count);
            Assert.All(Enumerable.Range(1, 20), heat => Assert.Equal(4, scoreboard.Heats[heat].RiderIds.Count));
            Assert.Equal(new[] { "R5", "R7", "R6", "R8" }, scoreboard.Heats[2].RiderIds.Values);
            Assert.Equal(new[] { "R5", "R14", "R11", "R4" }, scoreboard.Heats[20].RiderIds.Values);
            Assert.Empty(scoreboard.Heats[21].RiderIds);
            Assert.Empty(scoreboard.Heats[22].RiderIds);
        }
    }
}
