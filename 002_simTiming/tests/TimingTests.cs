/*
 * Tests the timing path from passings to the view model: rider names come from the riders.xml
 * beside the test assembly, and passings come either through X2Adaptor or from Pass.
 * TimingProcessor.Process reads the whole message list into a new MainViewModel each time. Each
 * test builds its own list and view model, so the riders file is the only thing they share.
 */
using simSpeedwayScoreboard.Message;
using X2;
using Xunit;

namespace simTiming.Tests
{
    public class TimingTests
    {
        /// <summary>
        /// Fixed start for the tests that call Process directly; the adaptor test takes its start
        /// from the adaptor clock instead.
        /// </summary>
        private static readonly DateTime Start = new DateTime(2026, 6, 12, 19, 30, 0);

        private static RiderDatabase Riders()
        {
            var riderDatabase = new RiderDatabase();
            riderDatabase.Sync(Path.Combine(AppContext.BaseDirectory, "riders.xml"));
            return riderDatabase;
        }

        /// <summary>
        /// Builds a passing the given seconds after Start; a negative value, as in -20, falls
        /// before the heat start.
        /// </summary>
        private static PassingMessage Pass(uint transponder, double seconds) =>
            new PassingMessage { TransponderID = transponder, DateTime = Start.AddSeconds(seconds) };

        [Fact]
        public void AdaptorPassingsAfterAStartFillTheViewModel()
        {
            // Joined as MainWindow joins them: the adaptor raises each message into one list that
            // is processed again on every event.
            var riderDatabase = Riders();
            var viewModel = new MainViewModel();
            var messages = new List<IEventMessage>();
            var x2Connection = new X2Connection();
            var x2Adaptor = new X2Adaptor(x2Connection, message =>
            {
                messages.Add(message);
                TimingProcessor.Process(messages, viewModel, riderDatabase);
            });
            x2Adaptor.Connect("operator", "secret");
            // Each delivered time is this start in UTC plus an offset, so after the adaptor's
            // ToLocalTime it lands exactly offset seconds after the start; the last assertion
            // checks 16 seconds for 1102's first lap.
            var start = x2Adaptor.GetLocalDateTime;
            // The start goes straight into the list, not through the callback, so Process first
            // runs on the first delivered passing.
            messages.Add(new HeatStartMessage { DateTime = start });
            void Deliver(uint transponder, double seconds, bool lowBattery = false) =>
                x2Connection.DeliverPassing(new X2Passing(transponder, start.ToUniversalTime().AddSeconds(seconds), 40, 90, false, false, lowBattery));

            foreach (var lap in new[] { 15, 30, 45 })
            {
                Deliver(2001, lap);
                Deliver(1001, lap + 0.5);
                Deliver(1102, lap + 1, lowBattery: true);
                Deliver(7777, lap + 2);
            }
            Deliver(2001, 60.125);
            Deliver(1102, 62.375);
            // Final laps arrive out of time order. The expected gaps are measured from the
            // leader's 60.125: 61.125 gives +1.000 and 62.375 gives +2.250. 7777 has no rider
            // name, so it is shown by its number.
            Deliver(1001, 61.125);

            Assert.Equal(new[] { "Hal Ives", "Alf Bray", "Ben Cole", "7777" }, viewModel.RiderNames);
            Assert.Equal(new[] { 4, 4, 4, 3 }, viewModel.LapsCompleted);
            Assert.Equal(new[] { "+0.000", "+1.000", "+2.250", "+0.000" }, viewModel.RiderTimeDifferenceDisplay);
            Assert.Equal(60.125.ToString(), viewModel.HeatDurationString);
            var passing = messages.OfType<PassingMessage>().First(x => x.TransponderID == 1102);
            Assert.True(passing.HasBatteryWarning);
            Assert.Equal((40, 90), (passing.Hits, passing.Signal));
            Assert.Equal(start.AddSeconds(16), passing.DateTime);
        }

        [Fact]
        public void RiderDatabaseNamesEitherTransponderAndUnknownIsEmpty()
        {
            var before = DateTime.Now;

            var riderDatabase = Riders();

            Assert.Equal(5, riderDatabase.GetRiderCount());
            Assert.Equal("Ben Cole", riderDatabase.GetRiderName(1002));
            Assert.Equal("Ben Cole", riderDatabase.GetRiderName(1102));
            Assert.Equal(string.Empty, riderDatabase.GetRiderName(7777));
            Assert.True(riderDatabase.lastSyncTime >= before);
        }

        [Fact]
        public void OnlyFourPassingsFromTenSecondsToThreeMinutesAfterAStartCount()
        {
            var viewModel = new MainViewModel();
            var messages = new List<IEventMessage>
            {
                Pass(1001, -20),
                new HeatStartMessage { DateTime = Start },
                Pass(1001, 5), Pass(1001, 15), Pass(1001, 30), Pass(1001, 45), Pass(1001, 60), Pass(1001, 75),
                Pass(2001, 181)
            };

            TimingProcessor.Process(messages, viewModel, Riders());

            Assert.Equal(new[] { "Alf Bray" }, viewModel.RiderNames);
            Assert.Equal(new[] { 4 }, viewModel.LapsCompleted);
            Assert.Equal(TimeSpan.FromSeconds(60), viewModel.HeatDuration);
            Assert.Equal(new[] { "+0.000", "+0.000", "+0.000", "+0.000" }, viewModel.RiderTimeDifferenceDisplay);
        }

        [Fact]
        public void MessagesAreSortedAndALaterStartTimesOnlyItsOwnPassings()
        {
            var viewModel = new MainViewModel();
            var messages = new List<IEventMessage>
            {
                Pass(2001, 320), Pass(1001, 60),
                new HeatStartMessage { DateTime = Start.AddSeconds(300) },
                Pass(1001, 15), Pass(1001, 30), Pass(1001, 45),
                new HeatStartMessage { DateTime = Start },
                Pass(1001, 330)
            };

            TimingProcessor.Process(messages, viewModel, Riders());

            Assert.Equal(Start.AddSeconds(300), viewModel.HeatStartTime);
            Assert.Equal(new[] { "Hal Ives", "Alf Bray" }, viewModel.RiderNames);
            Assert.Equal(new[] { 1, 1 }, viewModel.LapsCompleted);
            Assert.Equal(new[] { "+0.000", "+10.000" }, viewModel.RiderTimeDifferenceDisplay);
            Assert.Equal("20", viewModel.HeatDurationString);
        }
    }
}
