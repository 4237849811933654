/*
 * Scores one speedway heat from a batch of timing messages and writes the results into the view
 * model. Messages are sorted in place, then replayed in order. A heat start records the start time
 * and clears all lap state. Each passing counts as a lap only inside a time window after that
 * start, and each transponder is capped at four laps. Riders are ranked by laps, and their last
 * counted passing times give the heat duration and each rider's gap to the leader.
 */
using simSpeedwayScoreboard.Message;

namespace simTiming
{
    public static class TimingProcessor
    {
        public static void Process(List<IEventMessage> eventMessages, MainViewModel viewModel, RiderDatabase riderDatabase)
        {
            // This sorts the caller's list in place, so the caller sees the new order afterwards;
            // the replay below depends on this order.
            eventMessages.Sort(new EventMessageDateTimeComparer());
            
            // Both dictionaries are keyed by transponder ID and always hold the same keys, because
            // a key is added to both together.
            Dictionary<uint, int> riderPassCounts = new Dictionary<uint, int>();
            Dictionary<uint, DateTime> riderLastPassingTime = new Dictionary<uint, DateTime>();

            // MinValue marks that no heat start has been seen yet.
            DateTime heatStartMessageTime = DateTime.MinValue;

            foreach (var eventMessage in eventMessages)
            {
                if (eventMessage is HeatStartMessage heatStartMessage)
                {
                    heatStartMessageTime = heatStartMessage.DateTime;
                    viewModel.HeatStartTime = heatStartMessageTime;
                    // Laps counted for an earlier heat are dropped.
                    riderPassCounts.Clear();
                    riderLastPassingTime.Clear();
                }

                if (eventMessage is PassingMessage passingMessage)
                {
                // Passings seen before any heat start are ignored.
                if (heatStartMessageTime == DateTime.MinValue) continue;
                // A passing later than three minutes after the start is dropped, so a passing at
                // start plus 3:00.001 is not counted, while one at exactly 3:00 is.
                if (eventMessage.DateTime - heatStartMessageTime > TimeSpan.FromMinutes(3)) continue;
                // Passings in the first ten seconds are dropped, so one at start plus 5 s is
                // ignored and one at exactly 10 s counts.
                if (eventMessage.DateTime - heatStartMessageTime < TimeSpan.FromSeconds(10)) continue;

                if (riderPassCounts.TryGetValue(passingMessage.TransponderID, out int count))
                {
                    // After four laps, later passings are skipped, so the last passing time stays
                    // at the fourth lap.
                    if (count >= 4) continue;
                }

                if (!riderPassCounts.ContainsKey(passingMessage.TransponderID))
                {
                    riderPassCounts[passingMessage.TransponderID] = 0;
                    // This seeds the entry on the rider's first counted passing, so both
                    // dictionaries gain the key together.
                    riderLastPassingTime[passingMessage.TransponderID] = passingMessage.DateTime;
                }
                
                riderPassCounts[passingMessage.TransponderID]++;
                
                // Update last passing time for this rider
                riderLastPassingTime[passingMessage.TransponderID] = passingMessage.DateTime;
                }
            }

            // Convert dictionary to list and sort by count (highest to lowest), then by time of last counted passing
            // (lowest to highest) to break ties.
            var passCounts = riderPassCounts
                .OrderByDescending(pair => pair.Value)
                .ThenBy(pair => riderLastPassingTime[pair.Key])
                .Select(pair => new { TransponderNumber = pair.Key, Laps = pair.Value })
                .ToList();

            // If the database returns an empty name, the transponder number is shown instead, so
            // rider 1234 with no name appears as "1234".
            viewModel.RiderNames = passCounts.Select(rider => riderDatabase.GetRiderName(rider.TransponderNumber) == string.Empty ? rider.TransponderNumber.ToString() : riderDatabase.GetRiderName(rider.TransponderNumber)).ToArray();
            viewModel.LapsCompleted = passCounts.Select(rider => rider.Laps).ToArray();

            // Calculate heat duration from heat start to last counted passing of the leader
            viewModel.HeatDuration = passCounts.Any() && heatStartMessageTime != DateTime.MinValue 
                ? riderLastPassingTime[passCounts.First().TransponderNumber] - heatStartMessageTime 
                : TimeSpan.Zero;

            // Calculate time correction (how far behind the leader each rider finished)
            if (passCounts.Count > 1)
            {
                // The leader's last counted passing is the reference. For example, if two riders
                // both have 4 laps, at start plus 70 s and 72 s, the second rider gets a gap of 2
                // s.
                DateTime raceEndTime = riderLastPassingTime[passCounts.First().TransponderNumber];
                viewModel.RiderTimeDifference = passCounts.Select(rider => 
                    riderLastPassingTime[rider.TransponderNumber] > raceEndTime 
                        ? riderLastPassingTime[rider.TransponderNumber] - raceEndTime 
                        : TimeSpan.Zero
                ).ToArray();
            }
            else
            {
                // With zero or one ranked rider, four zero gaps are assigned, whatever the rider
                // count.
                viewModel.RiderTimeDifference = [TimeSpan.Zero, TimeSpan.Zero, TimeSpan.Zero, TimeSpan.Zero];
            }
        }
    }
}
