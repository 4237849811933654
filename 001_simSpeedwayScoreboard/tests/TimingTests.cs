/*
 * Checks live timing: lap times, detector warnings, the running order and its colours, the heat
 * log, the window after a heat in which its riders are ignored, and how the detector and display
 * switches act.
 */
using System;
using System.Linq;
using simSpeedwayScoreboard.Message;
using Xunit;

namespace simSpeedwayScoreboard.Tests
{
    public class TimingTests
    {
        [Fact]
        public void LiveHeatGivesLapsFinishOrderRunningOrderAndLog()
        {
            // Before the race, 1001 passes at 5 s, 9999, which belongs to no rider, passes at 20
            // s, and 1003, whose rider is not in the heat, passes at 21 s.
            var meeting = new Meeting().Start(Meeting.T0)
                .Pass(1001, 5)
                .Pass(9999, 20)
                .Pass(1003, 21)
                .Race(0, 15, 2001, 1001, 2002, 1002);
            // 1002's first passing is at 16.5 s; the list holds the message objects themselves, so
            // the warnings set afterwards are seen by Generate.
            var warned = meeting.Messages.OfType<PassingMessage>().First(x => x.TransponderID == 1002);
            warned.HasHitsWarning = true;
            warned.HasBatteryWarning = true;

            var scoreboard = meeting.Generate();
            var heat = scoreboard.Heats[1];
            var home1 = scoreboard.Riders.Single(x => x.RiderId == "H1");
            var home2 = scoreboard.Riders.Single(x => x.RiderId == "H2");

            Assert.Equal(HeatStatus.running, heat.HeatStatus);
            // Home1's first lap runs from the start at 0 to 15.5 s; the 5 s passing is logged as
            // ignored and closes no lap.
            Assert.Equal(new[] { 15.5, 15, 15, 15 }, home1.Laps[1].Select(x => x.LapTime.TotalSeconds));
            // The warnings mark only the lap that the warned passing closed.
            Assert.Equal(LapDataEnum.LowHits | LapDataEnum.LowBattery, home2.Laps[1][0].LapData);
            Assert.Equal(LapDataEnum.None, home2.Laps[1][1].LapData);
            // Places follow the timing order, and place 1's race time is A1's fourth passing at 60
            // s.
            Assert.Equal(new[] { "A1", "H1", "A2", "H2" }, heat.Result.OrderBy(x => x.Key).Select(x => x.Value.RiderID));
            Assert.Equal(TimeSpan.FromSeconds(60), heat.Result[1].RaceTime);
            Assert.Equal(new[] { "Away1", "Home1", "Away2", "Home2" }, scoreboard.InProgressResultName);
            // Colours are RGBA hex: white, red, yellow and blue for A1, H1, A2 and H2.
            Assert.Equal(new[] { "#FFFFFFFF", "#FF0000FF", "#FFFF00FF", "#0000FFFF" }, scoreboard.InProgressResultColour);
            Assert.Equal("Race start", heat.Information[0]);
            Assert.Contains("Home1 (Ignored)", heat.Information);
            // Both the riderless 9999 and H3's 1003 are logged as unexpected, but only H3 lands in
            // UnexpectedRiders.
            Assert.Contains("Unexpected transpoder: 9999", heat.Information);
            Assert.Contains("Unexpected transpoder: 1003", heat.Information);
            // A log line gives the rider's name and the time of the passing, here A1 at T0 + 15 s.
            Assert.Contains("Away1 - 19:30:15.000", heat.Information);
            Assert.Equal("H3", Assert.Single(heat.UnexpectedRiders).RiderId);
            Assert.Equal(TransponderStatus.Detected, heat.TransponderStatus[HelmetColour.Red]);
            // The count of five covers the four heat riders and H3.
            Assert.Equal(5, heat.DetectedRiders.Count);
        }

        [Fact]
        public void RiderFinishesOnLapFourAndAFifthLapIsNotStored()
        {
            // A1 passes five times, 15 s apart; the fifth passing, after the finish, adds no lap.
            var scoreboard = new Meeting().Start(Meeting.T0)
                .Pass(2001, 15).Pass(2001, 30).Pass(2001, 45).Pass(2001, 60).Pass(2001, 75)
                .Generate();

            Assert.Equal(4, scoreboard.Riders.Single(x => x.RiderId == "A1").Laps[1].Count);
            Assert.Equal("A1", Assert.Single(scoreboard.Heats[1].Result).Value.RiderID);
        }

        [Fact]
        public void RunningOrderEmptiesWhenOneRiderOpensANewLap()
        {
            var meeting = new Meeting().Start(Meeting.T0).Pass(1001, 15).Pass(2001, 16);
            // After one lap each, H1 and then A1 fill the first two places, and the rest are null.
            Assert.Equal(new[] { "Home1", "Away1", null, null }, meeting.Generate().InProgressResultName);

            // A1 opening lap 2 at 30 s empties the order and restarts it with A1 alone; empty
            // places show transparent colour.
            var scoreboard = meeting.Pass(2001, 30).Generate();

            Assert.Equal(new[] { "Away1", null, null, null }, scoreboard.InProgressResultName);
            Assert.Equal("#00000000", scoreboard.InProgressResultColour[1]);
        }

        [Fact]
        public void PreviousHeatRidersAreIgnoredForTwoMinutesAfterItsEnd()
        {
            // Heat 1 ends at 60 s, so its riders are ignored until 180 s.
            var scoreboard = new Meeting().Start(Meeting.T0)
                .Race(0, 15, 2001, 1001, 2002, 1002)
                .Result(1, HelmetColour.White, HelmetColour.Red, HelmetColour.Yellow, HelmetColour.Blue)
                .Start(Meeting.T0.AddSeconds(140))
                .Pass(1001, 170)
                .Pass(1006, 171)
                .Pass(2001, 190)
                .Generate();
            // Heat 2 starts at 140 s: H1 at 170 s falls inside the window and is dropped as a
            // celebration lap, H6 at 171 s opens a lap, and A1 at 190 s is past 180 s, so it
            // counts as an unexpected rider.
            var heat = scoreboard.Heats[2];

            Assert.Contains("Celebration lap ignored", heat.Information);
            Assert.Single(scoreboard.Riders.Single(x => x.RiderId == "H6").Laps[2]);
            Assert.Equal("A1", Assert.Single(heat.UnexpectedRiders).RiderId);

            // A heat 1 result with every rider DNF gives no end, so nothing is ignored.
            scoreboard = new Meeting().Result(1).Start(Meeting.T0.AddSeconds(140)).Pass(1006, 171).Generate();

            // The result alone moved the board to heat 2, so the start at 140 s opens heat 2 and
            // H6's passing at 171 s counts.
            Assert.Single(scoreboard.Riders.Single(x => x.RiderId == "H6").Laps[2]);
        }

        [Fact]
        public void DetectorOffDropsStartsAndPassingsAndSwitchesSetTheBoardFlags()
        {
            // With the detector off from the constructor onward, the start and every Race passing
            // are dropped.
            var meeting = new Meeting(detectorOn: false).Start(Meeting.T0).Race(0, 15, 1001)
                .Add(new DisplayRiderLapsMessage { DisplayRiderLaps = true })
                .Add(new DisplayLineupMessage { DisplayLineup = true });

            var scoreboard = meeting.Generate();

            Assert.False(scoreboard.isDetectorEnabled);
            Assert.Equal(HeatStatus.notstarted, scoreboard.Heats[1].HeatStatus);
            Assert.Empty(scoreboard.Riders.Single(x => x.RiderId == "H1").Laps);
            Assert.True(scoreboard.DisplayRiderLaps);
            Assert.True(scoreboard.DisplayLineup);

            // Re-enabling the detector and starting at 100 s starts heat 1, and that heat start
            // turns the lineup display off.
            scoreboard = meeting.Add(new DetectorEnableMessage { IsDetectorEnabled = true }).Start(Meeting.T0.AddSeconds(100)).Generate();

            Assert.True(scoreboard.isDetectorEnabled);
            Assert.Equal(HeatStatus.running, scoreboard.Heats[1].HeatStatus);
            Assert.False(scoreboard.DisplayLineup);
        }
    }
}
