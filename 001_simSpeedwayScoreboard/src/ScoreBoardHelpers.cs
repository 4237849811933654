/*
 * Rebuilds the whole scoreboard by replaying an ordered list of event messages onto a new
 * Scoreboard, then adds suggested corrective messages and a fastest-lap fact computed from the
 * final state. A Setup message fixes the format, teams and heat line-ups through the linker
 * methods. Later messages record results, replacements, transponder overrides and display flags.
 * Passings and heat starts apply only while the detector is enabled, and go either to practice
 * tracking or to race lap timing. Race passings pass through transponder substitution, a
 * celebration-lap filter and detection bookkeeping before laps and the live running order change;
 * the suggestion step then reads that detection state, and the XML helpers convert objects with
 * every message class registered as a known type.
 */
using simSpeedwayScoreboard.Message;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Xml;

namespace simSpeedwayScoreboard
{
    /// <summary>
    /// Holds no state of its own. Every method reads and writes only the Scoreboard passed to it,
    /// so the outcome depends only on the messages replayed and their order.
    /// </summary>
    public static class ScoreBoardHelpers
    {
        /// <summary>
        /// Messages are applied strictly in list order. A HeatResult, RiderReplacement or passing
        /// for a heat relies on an earlier Setup having built that heat and its line-up. Each call
        /// begins from a new Scoreboard, so nothing from an earlier call carries over in the
        /// scoreboard itself.
        /// </summary>
        public static Scoreboard Generate(List<IEventMessage> eventMessages)
        {
            var scoreboard = new Scoreboard();
            var sw = Stopwatch.StartNew();

            foreach (var eventMessage in eventMessages)
            {
                switch (eventMessage.MessageType)
                {
                    case EventMessageType.Setup:
                        {
                            // Each cast trusts MessageType to match the concrete class. If it does
                            // not, the cast throws InvalidCastException and the replay stops.
                            var setupMessage = (SetupMessage)eventMessage;

                            // Either flag puts the meeting in individual format. Individual
                            // meetings replace the heat table with 22 empty heats. In team format
                            // it gets 16 empty heats, as the Scoreboard creates them.
                            scoreboard.isIndividual = setupMessage.isIndividual || setupMessage.isPeterCraven;
                            // Only the second flag is copied here, so isPeterCraven can be false
                            // while isIndividual is true.
                            scoreboard.isPeterCraven = setupMessage.isPeterCraven;
                            if (scoreboard.isIndividual)
                            {
                                // Clearing first drops the line-ups and results of any earlier
                                // Setup before the heats are numbered again from 1.
                                scoreboard.Heats.Clear();
                                for (int heatNumber = 1; heatNumber <= 22; heatNumber++)
                                {
                                    scoreboard.Heats.Add(heatNumber, new Heat());
                                }
                            }
                            else
                            {
                                // The default heat table of a brand-new Scoreboard is taken over,
                                // which discards every line-up and result held on the old heats.
                                scoreboard.Heats = new Scoreboard().Heats;
                            }
                            // The rider list is taken from the message as a whole. Lap counts and
                            // per-heat laps are stored later on these same Rider objects.
                            scoreboard.Riders = setupMessage.Riders;
                            scoreboard.AwayTeam = new Team { Name = setupMessage.AwayTeamName };
                            scoreboard.AwayTeam.RiderLinks = setupMessage.AwayRiderLinks;
                            if (scoreboard.isIndividual)
                            {
                                // In individual format the whole field is held as the home team,
                                // under a fixed name and with the individual rider links.
                                scoreboard.HomeTeam = new Team { Name = "Peter Craven Memorial" };
                                scoreboard.HomeTeam.RiderLinks = setupMessage.IndividualRiderLinks;
                            }
                            else
                            {
                                scoreboard.HomeTeam = new Team { Name = setupMessage.HomeTeamName };
                                scoreboard.HomeTeam.RiderLinks = setupMessage.HomeRiderLinks;
                            }

                            // The linker uses Add for each helmet colour. A second Setup message
                            // gets fresh heats first, so Add meets no keys already there.
                            HeatRiderLinker(scoreboard);
                            // GenerateSuggestions and GenerateFunFacts both return at once while
                            // this flag is false, so without a Setup the replay produces neither.
                            scoreboard.isSetup = true;
                        }
                        break;
                    case EventMessageType.HeatResult:
                        {
                            var heatResultMessage = (HeatResultMessage)eventMessage;

                            // HeatNumber is used directly as a key into Heats, so it must be a
                            // heat that Setup created. Six placings are handed to the heat, which
                            // stores the result.
                            scoreboard.Heats[heatResultMessage.HeatNumber].SetHeatResult(heatResultMessage.First, heatResultMessage.Second, heatResultMessage.Third, heatResultMessage.Fourth, heatResultMessage.Fith, heatResultMessage.Sixth);
                            // "#00000000" marks an empty slot in the live running order, and the
                            // Passing branch looks for exactly this value. Resetting all four
                            // slots here means the live order does not linger once a result is in.
                            scoreboard.InProgressResultColour = new string[] { "#00000000", "#00000000", "#00000000", "#00000000" };
                            scoreboard.InProgressResultName = new string[4];
                        }
                        break;
                    case EventMessageType.RiderReplacement:
                        {
                            var riderReplacementMessage = (RiderReplacementMessage)eventMessage;

                            // The replacement goes to the heat named in the message, which does
                            // not have to be the current heat.
                            scoreboard.Heats[riderReplacementMessage.HeatNumber].SetRiderReplacement(riderReplacementMessage.RiderId, riderReplacementMessage.HelmetColour);
                        }
                        break;
                    case EventMessageType.TransponderOverride:
                        {
                            var transponderOverrideMessage = (TransponderOverrideMessage)eventMessage;

                            // Overrides build up per heat in the order they arrive. Nothing here
                            // removes or de-duplicates them, and a later Setup does not clear them
                            // either.
                            if (!scoreboard.TransponderReplacements.ContainsKey(transponderOverrideMessage.HeatNumber))
                            {
                                scoreboard.TransponderReplacements.Add(transponderOverrideMessage.HeatNumber, new List<Tuple<uint, uint>>());
                            }
                            // The pair is stored as (replaced, replacing), and the Passing branch
                            // reads it back in that order. It matches Item2 against the crossing
                            // transponder and substitutes Item1.
                            scoreboard.TransponderReplacements[transponderOverrideMessage.HeatNumber].Add(new Tuple<uint, uint>(transponderOverrideMessage.ReplacedTransponderID, transponderOverrideMessage.ReplacingTransponderID));
                        }
                        break;
                    case EventMessageType.DisplayRiderLaps:
                        {
                            var displayRiderLapsMessage = (DisplayRiderLapsMessage)eventMessage;
                            scoreboard.DisplayRiderLaps = displayRiderLapsMessage.DisplayRiderLaps;
                        }
                        break;
                    case EventMessageType.DetectorEnable:
                        {
                            var detectorEnableMessage = (DetectorEnableMessage)eventMessage;
                            // While this is false, every Passing and HeatStart message is skipped
                            // outright. Crossings recorded during that time never count, even
                            // after the detector is switched back on.
                            scoreboard.isDetectorEnabled = detectorEnableMessage.IsDetectorEnabled;
                        }
                        break;
                    case EventMessageType.PracticeMode:
                        {
                            var practiceMessage = (PracticeModeMessage)eventMessage;
                            scoreboard.isPracticeMode = practiceMessage.IsPracticeMode;
                            // Practicers are cleared whether practice mode is being turned on or
                            // off, so each practice session starts with no one recorded.
                            scoreboard.Practicers.Clear();
                        }
                        break;
                    case EventMessageType.DisplayLineup:
                        {
                            var displayLineupMessage = (DisplayLineupMessage)eventMessage;
                            scoreboard.DisplayLineup = displayLineupMessage.DisplayLineup;
                        }
                        break;
                    case EventMessageType.Passing:
                        {
                            // This break leaves the switch, not the loop, so the replay moves
                            // straight on to the next message.
                            if (!scoreboard.isDetectorEnabled)
                            {
                                break;
                            }

                            var passingMessage = (PassingMessage)eventMessage;

                            if (scoreboard.isPracticeMode)
                            {
                                // Practice passings skip overrides, the celebration-lap check,
                                // detection and lap timing entirely.
                                ProcessPracticePassing(scoreboard, passingMessage);
                            }
                            else
                            {
                                // perform any transponder replacements
                                if (scoreboard.TransponderReplacements.ContainsKey(scoreboard.CurrentHeatNumber) &&
                                    scoreboard.TransponderReplacements[scoreboard.CurrentHeatNumber].Any(x => x.Item2 == passingMessage.TransponderID))
                                {
                                    // The override list is chosen by the current heat number.
                                    // Overrides recorded for other heats never apply here. A
                                    // crossing of the replacing transponder counts for the rider
                                    // whose own transponder is replaced. Single throws if this
                                    // heat has two overrides for the same replacing transponder,
                                    // so a duplicate TransponderOverride message for a heat stops
                                    // the rebuild.
                                    passingMessage.TransponderID = scoreboard.TransponderReplacements[scoreboard.CurrentHeatNumber].Single(x => x.Item2 == passingMessage.TransponderID).Item1;
                                }

                                // if last heat has result, ignore passing within 2 minutes
                                if (IsCelebrationLap(scoreboard, passingMessage))
                                {
                                    // The break here means neither detection nor lap counting sees
                                    // this crossing.
                                    scoreboard.CurrentHeat.Information.Add("Celebration lap ignored");
                                    break;
                                }

                                // Detection runs for every race crossing that gets this far,
                                // whether or not the heat is running. Transponders seen before the
                                // start therefore already mark helmets as detected and feed
                                // GenerateSuggestions.
                                TransponderDetection(scoreboard, passingMessage.TransponderID);

                                // Laps count only while the current heat is running, which
                                // HeatStart sets. Crossings at any other time stop after
                                // detection.
                                if (scoreboard.CurrentHeat.HeatStatus == HeatStatus.running)
                                {
                                    // The crossing is matched against the current heat's line-up
                                    // using either of each rider's two transponder IDs. Unknown
                                    // transponders and riders from other heats both end here.
                                    if (!scoreboard.CurrentHeatRiders.Values.Any(x => x.TransponderID == passingMessage.TransponderID || x.TransponderID2 == passingMessage.TransponderID))
                                    {
                                        scoreboard.CurrentHeat.Information.Add(string.Format("Unexpected transpoder: {0}", passingMessage.TransponderID));
                                        break;
                                    }

                                    // The match is made over every rider in the meeting, not only
                                    // the heat. Single throws if two riders share this transponder
                                    // ID.
                                    var rider = scoreboard.Riders.Single(x => x.TransponderID == passingMessage.TransponderID || x.TransponderID2 == passingMessage.TransponderID);

                                    // Race time is measured from the StartTime that the latest
                                    // HeatStart stored on this heat.
                                    var raceTime = passingMessage.DateTime - scoreboard.CurrentHeat.StartTime;

                                    // If race time is < 10 seconds, it is not valid, ignore
                                    if (raceTime < TimeSpan.FromSeconds(10))
                                    {
                                        // A crossing in the first ten seconds after the start is
                                        // only noted against the rider's name and changes no count
                                        // or lap.
                                        scoreboard.CurrentHeat.Information.Add(rider.Name + " (Ignored)");
                                        break;
                                    }

                                    // The first counted crossing of a rider in this heat creates
                                    // that rider's lap list.
                                    if (!rider.Laps.ContainsKey(scoreboard.CurrentHeatNumber))
                                    {
                                        rider.Laps.Add(scoreboard.CurrentHeatNumber, new List<Lap>());
                                    }

                                    // Lap time calculated based on last lap
                                    var previousRaceTime = TimeSpan.Zero;
                                    // Example: stored laps of 15.2 s and 14.8 s give 30.0 s; a
                                    // crossing at race time 44.5 s then stores a lap of 14.5 s. On
                                    // the first crossing the sum is zero, so that lap equals the
                                    // whole race time since the start.
                                    foreach (var lap in rider.Laps[scoreboard.CurrentHeatNumber])
                                    {
                                        previousRaceTime += lap.LapTime;
                                    }

                                    // The warnings combine as flags. A passing with both the hits
                                    // and the battery warning stores LowHits | LowBattery.
                                    var lapData = LapDataEnum.None;
                                    if (passingMessage.HasHitsWarning)
                                    {
                                        lapData |= LapDataEnum.LowHits;
                                    }
                                    if (passingMessage.HasSignalWarning)
                                    {
                                        lapData |= LapDataEnum.LowSignal;
                                    }
                                    if (passingMessage.HasBatteryWarning)
                                    {
                                        lapData |= LapDataEnum.LowBattery;
                                    }


                                    // The count goes up before the lap is stored, and it keeps
                                    // rising past four on further crossings.
                                    rider.NumberOfLapsComplete++;
                                    scoreboard.CurrentHeat.Information.Add(rider.Name + " - " + passingMessage.DateTime.ToString("HH:mm:ss.fff"));

                                    // if it is the last lap, record the finishing time
                                    if (rider.NumberOfLapsComplete == 4)
                                    {
                                        // The fourth crossing's race time becomes the finishing
                                        // time. A fifth crossing gives a count of 5, so it does
                                        // not record a second finish.
                                        scoreboard.CurrentHeat.RiderFinishedRace(rider.RiderId, raceTime);
                                    }

                                    // Do not include the 5th lap.. becoure there is no 0.
                                    if (rider.NumberOfLapsComplete <= 4)
                                    {
                                        // Because of this bound, a rider never has more than four
                                        // laps stored for one heat.
                                        rider.Laps[scoreboard.CurrentHeatNumber].Add(new Lap { LapTime = raceTime - previousRaceTime, LapData = lapData });
                                    }

                                    // if all other riders have not started their next lap, remove the current lap result
                                    var highestLap = scoreboard.CurrentHeatRiders.Values.Max(x => x.NumberOfLapsComplete);
                                    // A single rider at the top count means a new lap has just
                                    // been reached, so the slots are cleared. Example: A crosses
                                    // for the second time first (highest 2, one rider), slots
                                    // reset and A takes slot 0; B's second crossing (two riders at
                                    // 2) keeps A, and B takes slot 1.
                                    if (scoreboard.CurrentHeatRiders.Values.Count(x => x.NumberOfLapsComplete == highestLap) == 1)
                                    {
                                        scoreboard.InProgressResultColour = new string[] { "#00000000", "#00000000", "#00000000", "#00000000" };
                                        scoreboard.InProgressResultName = new string[4];
                                    }

                                    // Only riders at the leading lap count enter the running
                                    // order, and the first empty slot gives their position in
                                    // crossing order. A rider still a lap behind changes nothing.
                                    if (rider.NumberOfLapsComplete == highestLap)
                                    {
                                        // Add the rider to the result
                                        for (int position = 0; position < 4; position++)
                                        {
                                            if (scoreboard.InProgressResultColour[position] == "#00000000")
                                            {
                                                // Get helmet colour and add as a result
                                                var helmet = scoreboard.CurrentHeatRiders.Single(x => x.Value.RiderId == rider.RiderId);
                                                // An unlisted helmet colour yields "#00000000",
                                                // which looks like an empty slot, so the next rider
                                                // at this lap count takes the same position.
                                                scoreboard.InProgressResultColour[position] = RGBAFromHelmetColour(helmet.Key);
                                                scoreboard.InProgressResultName[position] = helmet.Value.Name.ToString();
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    case EventMessageType.HeatStart:
                        {
                            if (!scoreboard.isDetectorEnabled)
                            {
                                break;
                            }

                            var heatStartMessage = (HeatStartMessage)eventMessage;

                            if (scoreboard.isPracticeMode)
                            {
                                ProcessPracticeStart(scoreboard, heatStartMessage);
                            }
                            else
                            {
                                // A HeatStart for a heat that already has a status, times or a
                                // result starts it over, because status, start time, notes and
                                // result are all reset here.
                                scoreboard.CurrentHeat.HeatStatus = HeatStatus.running;
                                scoreboard.CurrentHeat.StartTime = heatStartMessage.DateTime;
                                scoreboard.CurrentHeat.Information.Clear();
                                scoreboard.CurrentHeat.Information.Add("Race start");
                                scoreboard.CurrentHeat.ResetResult();

                                // Clear lap info on starting new heat
                                foreach (var rider in scoreboard.Riders)
                                {
                                    // NumberOfLapsComplete belongs to the rider, not to a heat, so
                                    // every rider in the meeting is reset. Without this, counts
                                    // from the previous heat would carry over and the
                                    // fourth-crossing finish would fire early.
                                    rider.NumberOfLapsComplete = 0;
                                    if (rider.Laps.ContainsKey(scoreboard.CurrentHeatNumber))
                                    {
                                        // Only the current heat's laps are discarded. Laps stored
                                        // for other heats remain, and FunFactFastestLap still
                                        // reads them.
                                        rider.Laps[scoreboard.CurrentHeatNumber] = new List<Lap>();
                                    }
                                }

                                // Clear in progress results
                                scoreboard.InProgressResultColour = new string[] { "#00000000", "#00000000", "#00000000", "#00000000" };
                                scoreboard.InProgressResultName = new string[4];
                                // Starting a heat always hides the line-up display until a later
                                // DisplayLineup message shows it again.
                                scoreboard.DisplayLineup = false;
                            }
                        }
                        break;
                    // A message type with no case here leaves the scoreboard unchanged.
                    default:
                        break;
                }
            }

            // Both steps run once on the state left after the last message. Suggestions read the
            // current heat's detection results, so they reflect only passings replayed so far.
            GenerateSuggestions(scoreboard);
            GenerateFunFacts(scoreboard);

            sw.Stop();

            return scoreboard;
        }

        /// <summary>
        /// Each transponder seen during practice gets one Practicer, created on its first crossing.
        /// The times of every crossing are appended to that practicer.
        /// </summary>
        private static void ProcessPracticePassing(Scoreboard scoreboard, PassingMessage passingMessage)
        {
            if (!scoreboard.Practicers.Any(x => x.TransponderID == passingMessage.TransponderID))
            {
                scoreboard.Practicers.Add(new Practicer
                {
                    TransponderID = passingMessage.TransponderID
                });
            }

            // Exactly one practicer matches here, because one is added only when none exists.
            scoreboard.Practicers.Single(x => x.TransponderID == passingMessage.TransponderID).PassingTimes.Add(passingMessage.DateTime);
        }

        /// <summary>
        /// The start time is appended to each practicer known so far, so PassingTimes mixes
        /// crossings and starts in arrival order. A practicer first seen after this start never
        /// receives it.
        /// </summary>
        private static void ProcessPracticeStart(Scoreboard scoreboard, HeatStartMessage heatStartMessage)
        {
            foreach (var practicer in scoreboard.Practicers)
            {
                practicer.PassingTimes.Add(heatStartMessage.DateTime);
            }
        }

        /// <summary>
        /// Adds one entry to FunFacts, and only after a Setup.
        /// </summary>
        private static void GenerateFunFacts(Scoreboard scoreboard)
        {
            if (!scoreboard.isSetup)
            {
                return;
            }

            // Fastest lap of the meeting...
            scoreboard.FunFacts.Add(FunFactFastestLap(scoreboard));
        }

        /// <summary>
        /// The search covers heats whose status is run. For each rider in those heats it looks at
        /// the laps that rider rode in the heat being checked, so the heat number reported is the
        /// heat of the lap. If laps tie, the first one found is
        /// kept, because only a strictly faster lap replaces it. With no laps found, the result is
        /// an empty string, and that empty string is still added to FunFacts.
        /// </summary>
        private static string FunFactFastestLap(Scoreboard scoreboard)
        {
            // heatNumber stays 0 until a lap is found, and it is only used when a lap was found.
            Lap fastestLap = null;
            Rider fastestRider = null;
            int heatNumber = 0;
            // Find fastest lap of all heats
            foreach (var heat in scoreboard.Heats.Where(x => x.Value.HeatStatus == HeatStatus.run))
            {
                foreach (var riderId in heat.Value.RiderIds.Values)
                {
                    // FirstOrDefault skips a line-up id that has no rider, where GetRider would
                    // throw.
                    var rider = scoreboard.Riders.FirstOrDefault(r => r.RiderId == riderId);
                    if (rider == null)
                    {
                        continue;
                    }

                    foreach (var laps in rider.Laps.Where(x => x.Key == heat.Key).Select(x => x.Value))
                    {
                        foreach (var lap in laps)
                        {
                            // The comparison is strictly less-than.
                            if (fastestLap == null || lap.LapTime < fastestLap.LapTime)
                            {
                                fastestLap = lap;
                                fastestRider = rider;
                                heatNumber = heat.Key;
                            }
                        }
                    }
                }
            }

            if (fastestLap != null && fastestRider != null)
            {
                // Math.Round to two places turns 14.236 s into 14.24. ToString uses the current
                // culture, so the decimal separator follows the machine's settings.
                return $"This meeting's fastest lap is {Math.Round(fastestLap.LapTime.TotalSeconds, 2).ToString()} currently held by {fastestRider.Name} in heat {heatNumber}";
            }
            return String.Empty;
        }

        private static bool IsCelebrationLap(Scoreboard scoreboard, PassingMessage passingMessage)
        {
            // Heat 1 has no earlier heat to check. The previous heat is found by number minus one,
            // so it is whichever heat has the number just below the current one.
            if (scoreboard.CurrentHeatNumber > 1)
            {
                var previousHeat = scoreboard.Heats[scoreboard.CurrentHeatNumber - 1];
                // The finishing time stored first in the previous heat's result tells us whether
                // that heat has a result. An empty result or zero is read as no result yet, and
                // then nothing counts as a celebration lap.
                if (previousHeat.Result.Any() && previousHeat.Result.First().Value.RaceTime != TimeSpan.Zero)
                {
                    var passingTime = passingMessage.DateTime;
                    // Example: a previous heat started at 19:00:00 with a stored time of 65 s ends
                    // at 19:01:05. A crossing at 19:02:30 is 85 s later, under the two-minute
                    // limit.
                    var previousHeatEndTime = previousHeat.StartTime.Add(previousHeat.Result.First().Value.RaceTime);
                    // A crossing earlier than the computed end gives a negative difference, which
                    // is also under two minutes and so also counts.
                    if (passingTime - previousHeatEndTime < TimeSpan.FromMinutes(2))
                    {
                        // The previous heat's line-up is checked by the riders' own transponder
                        // IDs, against the ID left after any override. GetRiders throws if a
                        // line-up id has no matching rider.
                        if (GetRiders(scoreboard, scoreboard.Heats[scoreboard.CurrentHeatNumber - 1].RiderIds).Values.Any(x => x.TransponderID == passingMessage.TransponderID || x.TransponderID2 == passingMessage.TransponderID))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The strings are hex red, green, blue, then alpha. Any colour not listed returns fully
        /// transparent, the same value the running order uses for an empty slot.
        /// </summary>
        public static string RGBAFromHelmetColour(HelmetColour colour)
        {
            switch (colour)
            {
                case HelmetColour.Red:
                    return "#FF0000FF";
                case HelmetColour.Blue:
                    return "#0000FFFF";
                case HelmetColour.White:
                    return "#FFFFFFFF";
                case HelmetColour.Yellow:
                    return "#FFFF00FF";
                default:
                    break;
            }
            return "#00000000";
        }

        /// <summary>
        /// Single throws when no rider, or more than one rider, has this id.
        /// </summary>
        public static Rider GetRider(Scoreboard scoreboard, string riderId)
        {
            return scoreboard.Riders.Single(x => x.RiderId == riderId);
        }

        /// <summary>
        /// Records one crossing's transponder on the current heat in up to three ways: in the
        /// meeting's detected riders, as a detected helmet, or as an unexpected rider. A
        /// transponder that matches no rider at all is not recorded here.
        /// </summary>
        private static void TransponderDetection(Scoreboard scoreboard, uint transponderID)
        {
            if (scoreboard.Riders.Any(x => x.TransponderID == transponderID || x.TransponderID2 == transponderID) &&
                !scoreboard.CurrentHeat.DetectedRiders.Any(x => x.TransponderID == transponderID || x.TransponderID2 == transponderID))
            {
                // A rider is added to DetectedRiders once per heat, however many crossings follow.
                // Either of the rider's transponder IDs counts as a match.
                scoreboard.CurrentHeat.DetectedRiders.Add(scoreboard.Riders.Single(x => x.TransponderID == transponderID || x.TransponderID2 == transponderID));
            }

            // If rider is expected and transponder id matches the rider
            if (scoreboard.CurrentHeatRiders.Values.Any(x => x.TransponderID == transponderID || x.TransponderID2 == transponderID))
            {
                foreach (var entrant in scoreboard.CurrentHeatRiders)
                {
                    if (entrant.Value.TransponderID == transponderID || entrant.Value.TransponderID2 == transponderID)
                    {
                        // Only the first helmet whose rider carries this transponder is marked
                        // before returning.
                        scoreboard.CurrentHeat.TransponderStatus[entrant.Key] = TransponderStatus.Detected;
                        return;
                    }
                }
            }
            // If rider is not riding this heat check whether they are involved in meeting at all
            else if (scoreboard.Riders.Any(x => x.TransponderID == transponderID || x.TransponderID2 == transponderID))
            {
                // A known rider who is not in this heat's line-up is added each time they cross.
                scoreboard.CurrentHeat.UnexpectedRiders.Add(scoreboard.Riders.Single(x => x.TransponderID == transponderID || x.TransponderID2 == transponderID));
            }
        }

        /// <summary>
        /// Proposes messages that would put an unexpected rider into an undetected helmet. These
        /// are either a rider replacement or a transponder override, of the same kinds the replay
        /// consumes. The suggestions depend on detection done during the replay, and they come only
        /// after a Setup.
        /// </summary>
        private static void GenerateSuggestions(Scoreboard scoreboard)
        {
            if (!scoreboard.isSetup)
            {
                return;
            }

            foreach (var rider in scoreboard.CurrentHeat.UnexpectedRiders)
            {
                // The rider counts as home only when the home team's links contain their id. Any
                // other rider, including one linked to neither team, is treated as away.
                var team = scoreboard.HomeTeam.RiderLinks.ContainsValue(rider.RiderId) ? scoreboard.HomeTeam : scoreboard.AwayTeam;
                if (team == scoreboard.HomeTeam)
                {
                    // Home riders are offered only the red and blue helmets, and only those whose
                    // transponder was not detected.
                    if (scoreboard.CurrentHeat.TransponderStatus[HelmetColour.Red] == TransponderStatus.None)
                    {
                        scoreboard.SuggestedMessages.Add(new SuggestedMessage
                        {
                            eventMessage = new RiderReplacementMessage { HeatNumber = scoreboard.CurrentHeatNumber, HelmetColour = HelmetColour.Red, RiderId = rider.RiderId },
                            Description = "Replace red with " + rider.Name
                        });

                        // The override swaps the listed red rider's first transponder for the
                        // unexpected rider's first transponder. It uses the same (replaced,
                        // replacing) order that Generate stores and matches.
                        scoreboard.SuggestedMessages.Add(new SuggestedMessage
                        {
                            eventMessage = new TransponderOverrideMessage { HeatNumber = scoreboard.CurrentHeatNumber, ReplacedTransponderID = ScoreBoardHelpers.GetRider(scoreboard, scoreboard.CurrentHeatRiders[HelmetColour.Red].RiderId).TransponderID, ReplacingTransponderID = rider.TransponderID },
                            Description = "Use " + rider.Name + "'s transponder for " + scoreboard.CurrentHeatRiders[HelmetColour.Red].Name
                        });
                    }
                    if (scoreboard.CurrentHeat.TransponderStatus[HelmetColour.Blue] == TransponderStatus.None)
                    {
                        scoreboard.SuggestedMessages.Add(new SuggestedMessage
                        {
                            eventMessage = new RiderReplacementMessage { HeatNumber = scoreboard.CurrentHeatNumber, HelmetColour = HelmetColour.Blue, RiderId = rider.RiderId },
                            Description = "Replace blue with " + rider.Name
                        });
                        scoreboard.SuggestedMessages.Add(new SuggestedMessage
                        {
                            eventMessage = new TransponderOverrideMessage { HeatNumber = scoreboard.CurrentHeatNumber, ReplacedTransponderID = ScoreBoardHelpers.GetRider(scoreboard, scoreboard.CurrentHeatRiders[HelmetColour.Blue].RiderId).TransponderID, ReplacingTransponderID = rider.TransponderID },
                            Description = "Use " + rider.Name + "'s transponder for " + scoreboard.CurrentHeatRiders[HelmetColour.Blue].Name
                        });
                    }
                }
                else
                {
                    // Away riders are offered only the white and yellow helmets, under the same
                    // rule as home riders.
                    if (scoreboard.CurrentHeat.TransponderStatus[HelmetColour.White] == TransponderStatus.None)
                    {
                        scoreboard.SuggestedMessages.Add(new SuggestedMessage
                        {
                            eventMessage = new RiderReplacementMessage { HeatNumber = scoreboard.CurrentHeatNumber, HelmetColour = HelmetColour.White, RiderId = rider.RiderId },
                            Description = "Replace white with " + rider.Name
                        });
                        scoreboard.SuggestedMessages.Add(new SuggestedMessage
                        {
                            eventMessage = new TransponderOverrideMessage { HeatNumber = scoreboard.CurrentHeatNumber, ReplacedTransponderID = ScoreBoardHelpers.GetRider(scoreboard, scoreboard.CurrentHeatRiders[HelmetColour.White].RiderId).TransponderID, ReplacingTransponderID = rider.TransponderID },
                            Description = "Use " + rider.Name + "'s transponder for " + scoreboard.CurrentHeatRiders[HelmetColour.White].Name
                        });

                    }
                    if (scoreboard.CurrentHeat.TransponderStatus[HelmetColour.Yellow] == TransponderStatus.None)
                    {
                        scoreboard.SuggestedMessages.Add(new SuggestedMessage
                        {
                            eventMessage = new RiderReplacementMessage { HeatNumber = scoreboard.CurrentHeatNumber, HelmetColour = HelmetColour.Yellow, RiderId = rider.RiderId },
                            Description = "Replace yellow with " + rider.Name
                        });
                        scoreboard.SuggestedMessages.Add(new SuggestedMessage
                        {
                            eventMessage = new TransponderOverrideMessage { HeatNumber = scoreboard.CurrentHeatNumber, ReplacedTransponderID = ScoreBoardHelpers.GetRider(scoreboard, scoreboard.CurrentHeatRiders[HelmetColour.Yellow].RiderId).TransponderID, ReplacingTransponderID = rider.TransponderID },
                            Description = "Use " + rider.Name + "'s transponder for " + scoreboard.CurrentHeatRiders[HelmetColour.Yellow].Name
                        });
                    }
                }
            }

            // Example: red, white and yellow detected and blue still None gives a count of 1. Blue
            // is then the missing helmet and belongs to the home side.
            if (scoreboard.CurrentHeat.TransponderStatus.Count(x => x.Value == TransponderStatus.None) == 1)
            {
                var missingRider = scoreboard.CurrentHeat.TransponderStatus.Single(x => x.Value == TransponderStatus.None);
                // Red and blue map to the home team, and every other colour maps to the away team.
                var team = missingRider.Key == HelmetColour.Blue || missingRider.Key == HelmetColour.Red ? scoreboard.HomeTeam : scoreboard.AwayTeam;

                foreach (var rider in scoreboard.GetTeamRiders(team))
                {
                    // Only a team rider who has actually crossed as unexpected in this heat is
                    // proposed.
                    if (scoreboard.CurrentHeat.UnexpectedRiders.Contains(rider.Value))
                    {
                        // The description prints the enum name, such as "Blue", unlike the
                        // lower-case wording above.
                        scoreboard.SuggestedMessages.Add(new SuggestedMessage
                        {
                            eventMessage = new RiderReplacementMessage { HeatNumber = scoreboard.CurrentHeatNumber, HelmetColour = missingRider.Key, RiderId = rider.Value.RiderId },
                            Description = $"Replace {missingRider.Key} with {rider.Value.Name}"
                        });
                        // The break keeps this to one suggestion, for the first matching rider in
                        // team order.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The choice depends on isIndividual, so Setup must set the format before calling this.
        /// </summary>
        public static void HeatRiderLinker(Scoreboard scoreboard)
        {
            if(scoreboard.isIndividual)
            {
                HeatRiderLinkerIndividual(scoreboard);
                return;
            }
            HeatRiderLinkerLeague(scoreboard);
        }

        private static void HeatRiderLinkerLeague(Scoreboard scoreboard)
        {
            // Riders are looked up by position number, 1 to 7 for each team, so every one of those
            // positions must exist in what GetTeamRiders returns.
            var homeRiders = scoreboard.GetTeamRiders(scoreboard.HomeTeam);
            var awayRiders = scoreboard.GetTeamRiders(scoreboard.AwayTeam);

            // Only heats 1 to 14 have a case. Any other heat in the table is left without a
            // line-up.
            foreach (var heat in scoreboard.Heats)
            {
                switch (heat.Key)
                {
                    // Each case fills the four helmets: red and blue from home positions, white
                    // and yellow from the same-numbered or paired away positions. For example,
                    // heat 1 gets home 1 and 2 against away 1 and 2.
                    case 1:
                        heat.Value.RiderIds.Add(HelmetColour.Red, homeRiders[1].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Blue, homeRiders[2].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.White, awayRiders[1].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Yellow, awayRiders[2].RiderId);
                        break;
                    case 2:
                        heat.Value.RiderIds.Add(HelmetColour.Red, homeRiders[6].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Blue, homeRiders[7].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.White, awayRiders[6].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Yellow, awayRiders[7].RiderId);
                        break;
                    case 3:
                        heat.Value.RiderIds.Add(HelmetColour.Red, homeRiders[3].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Blue, homeRiders[4].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.White, awayRiders[3].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Yellow, awayRiders[4].RiderId);
                        break;
                    case 4:
                        heat.Value.RiderIds.Add(HelmetColour.Red, homeRiders[5].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Blue, homeRiders[7].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.White, awayRiders[5].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Yellow, awayRiders[7].RiderId);
                        break;
                    case 5:
                        heat.Value.RiderIds.Add(HelmetColour.Red, homeRiders[3].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Blue, homeRiders[4].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.White, awayRiders[1].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Yellow, awayRiders[2].RiderId);
                        break;
                    case 6:
                        heat.Value.RiderIds.Add(HelmetColour.Red, homeRiders[1].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Blue, homeRiders[2].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.White, awayRiders[5].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Yellow, awayRiders[6].RiderId);
                        break;
                    case 7:
                        heat.Value.RiderIds.Add(HelmetColour.Red, homeRiders[5].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Blue, homeRiders[6].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.White, awayRiders[3].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Yellow, awayRiders[4].RiderId);
                        break;
                    case 8:
                        heat.Value.RiderIds.Add(HelmetColour.Red, homeRiders[2].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Blue, homeRiders[7].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.White, awayRiders[2].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Yellow, awayRiders[7].RiderId);
                        break;
                    case 9:
                        heat.Value.RiderIds.Add(HelmetColour.Red, homeRiders[3].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Blue, homeRiders[4].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.White, awayRiders[5].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Yellow, awayRiders[6].RiderId);
                        break;
                    case 10:
                        heat.Value.RiderIds.Add(HelmetColour.Red, homeRiders[1].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Blue, homeRiders[2].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.White, awayRiders[3].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Yellow, awayRiders[4].RiderId);
                        break;
                    case 11:
                        heat.Value.RiderIds.Add(HelmetColour.Red, homeRiders[5].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Blue, homeRiders[6].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.White, awayRiders[1].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Yellow, awayRiders[2].RiderId);
                        break;
                    case 12:
                        heat.Value.RiderIds.Add(HelmetColour.Red, homeRiders[3].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Blue, homeRiders[7].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.White, awayRiders[3].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Yellow, awayRiders[6].RiderId);
                        break;
                    case 13:
                        heat.Value.RiderIds.Add(HelmetColour.Red, homeRiders[1].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Blue, homeRiders[5].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.White, awayRiders[1].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Yellow, awayRiders[5].RiderId);
                        break;
                    case 14:
                        heat.Value.RiderIds.Add(HelmetColour.Red, homeRiders[4].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Blue, homeRiders[6].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.White, awayRiders[4].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Yellow, awayRiders[7].RiderId);
                        break;
                }
            }
        }

        private static void HeatRiderLinkerIndividual(Scoreboard scoreboard)
        {
            // Riders are looked up by position number, 1 to 16, so every one of those positions
            // must exist in the result.
            var riders = scoreboard.GetIndividualRiders(scoreboard);

            // Only heats 1 to 20 have a case, so the remaining heats of the individual table stay
            // without riders.
            foreach (var heat in scoreboard.Heats)
            {
                switch (heat.Key)
                {
                    case 1:
                        heat.Value.RiderIds.Add(HelmetColour.Red, riders[1].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Blue, riders[2].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.White, riders[3].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Yellow, riders[4].RiderId);
                        break;
                    case 2:
                        heat.Value.RiderIds.Add(HelmetColour.Red, riders[5].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Blue, riders[7].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.White, riders[6].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Yellow, riders[8].RiderId);
                        break;
                    case 3:
                        heat.Value.RiderIds.Add(HelmetColour.Red, riders[10].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Blue, riders[11].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.White, riders[9].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Yellow, riders[12].RiderId);
                        break;
                    case 4:
                        heat.Value.RiderIds.Add(HelmetColour.Red, riders[15].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Blue, riders[14].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.White, riders[16].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Yellow, riders[13].RiderId);
                        break;
                    case 5:
                        heat.Value.RiderIds.Add(HelmetColour.Red, riders[13].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Blue, riders[1].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.White, riders[5].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Yellow, riders[9].RiderId);
                        break;
                    case 6:
                        heat.Value.RiderIds.Add(HelmetColour.Red, riders[14].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Blue, riders[10].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.White, riders[2].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Yellow, riders[6].RiderId);
                        break;
                    case 7:
                        heat.Value.RiderIds.Add(HelmetColour.Red, riders[11].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Blue, riders[15].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.White, riders[7].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Yellow, riders[3].RiderId);
                        break;
                    case 8:
                        heat.Value.RiderIds.Add(HelmetColour.Red, riders[4].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Blue, riders[8].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.White, riders[12].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Yellow, riders[16].RiderId);
                        break;
                    case 9:
                        heat.Value.RiderIds.Add(HelmetColour.Red, riders[6].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Blue, riders[16].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.White, riders[1].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Yellow, riders[11].RiderId);
                        break;
                    case 10:
                        heat.Value.RiderIds.Add(HelmetColour.Red, riders[12].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Blue, riders[5].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.White, riders[15].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Yellow, riders[2].RiderId);
                        break;
                    case 11:
                        heat.Value.RiderIds.Add(HelmetColour.Red, riders[8].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Blue, riders[9].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.White, riders[3].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Yellow, riders[14].RiderId);
                        break;
                    case 12:
                        heat.Value.RiderIds.Add(HelmetColour.Red, riders[13].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Blue, riders[4].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.White, riders[10].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Yellow, riders[7].RiderId);
                        break;
                    case 13:
                        heat.Value.RiderIds.Add(HelmetColour.Red, riders[7].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Blue, riders[12].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.White, riders[14].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Yellow, riders[1].RiderId);
                        break;
                    case 14:
                        heat.Value.RiderIds.Add(HelmetColour.Red, riders[2].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Blue, riders[13].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.White, riders[8].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Yellow, riders[11].RiderId);
                        break;
                    case 15:
                        heat.Value.RiderIds.Add(HelmetColour.Red, riders[16].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Blue, riders[3].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.White, riders[10].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Yellow, riders[5].RiderId);
                        break;
                    case 16:
                        heat.Value.RiderIds.Add(HelmetColour.Red, riders[9].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Blue, riders[6].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.White, riders[4].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Yellow, riders[15].RiderId);
                        break;
                    case 17:
                        heat.Value.RiderIds.Add(HelmetColour.Red, riders[1].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Blue, riders[8].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.White, riders[15].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Yellow, riders[10].RiderId);
                        break;
                    case 18:
                        heat.Value.RiderIds.Add(HelmetColour.Red, riders[9].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Blue, riders[2].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.White, riders[7].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Yellow, riders[16].RiderId);
                        break;
                    case 19:
                        heat.Value.RiderIds.Add(HelmetColour.Red, riders[3].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Blue, riders[12].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.White, riders[13].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Yellow, riders[6].RiderId);
                        break;
                    case 20:
                        heat.Value.RiderIds.Add(HelmetColour.Red, riders[5].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Blue, riders[14].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.White, riders[11].RiderId);
                        heat.Value.RiderIds.Add(HelmetColour.Yellow, riders[4].RiderId);
                        break;
                }
            }
        }

        /// <summary>
        /// Maps each key of a line-up to its Rider object, so helmet-keyed ids become helmet-keyed
        /// riders. Keys come from a dictionary and cannot repeat. Any id with no rider makes
        /// GetRider throw and stops the whole mapping.
        /// </summary>
        internal static Dictionary<TKey, Rider> GetRiders<TKey>(Scoreboard scoreboard, Dictionary<TKey, string> riderIds)
        {
            Dictionary<TKey, Rider> riders = new Dictionary<TKey, Rider>();
            foreach (var pair in riderIds)
            {
                riders.Add(pair.Key, GetRider(scoreboard, pair.Value));
            }

            return riders;
        }

        /// <summary>
        /// Reads one object of type T from an XML string. The message classes are registered as
        /// known types, so members declared as IEventMessage come back as their concrete classes.
        /// </summary>
        public static T DeserializeFromXml<T>(string xml)
        {
            // This list must stay the same as the one in SerializeToXml. A message class in only
            // one of them cannot be read back, or written, as a polymorphic member.
            var knownTypes = new List<Type>() { typeof(HeatResultMessage), typeof(HeatStartMessage), typeof(PassingMessage), typeof(RiderReplacementMessage), typeof(SetupMessage),typeof(DisplayRiderLapsMessage),typeof(TransponderOverrideMessage),typeof(DetectorEnableMessage),typeof(PracticeModeMessage),typeof(DisplayLineupMessage)};
            DataContractSerializer serializer = new DataContractSerializer(typeof(T), knownTypes);

            using (StringReader stringReader = new StringReader(xml))
            {
                using (XmlTextReader xmlReader = new XmlTextReader(stringReader))
                {
                    // Any document that carries a DTD is rejected with an XmlException instead of
                    // being processed.
                    xmlReader.DtdProcessing = DtdProcessing.Prohibit;
                    return (T)serializer.ReadObject(xmlReader);
                }
            }
        }

        /// <summary>
        /// Writes an object to an XML string in UTF-8. It uses the same known message types so that
        /// DeserializeFromXml can read the result back.
        /// </summary>
        public static string SerializeToXml<T>(T obj)
        {
            var knownTypes = new List<Type>() { typeof(HeatResultMessage), typeof(HeatStartMessage), typeof(PassingMessage), typeof(RiderReplacementMessage), typeof(SetupMessage), typeof(DisplayRiderLapsMessage), typeof(TransponderOverrideMessage), typeof(DetectorEnableMessage), typeof(PracticeModeMessage), typeof(DisplayLineupMessage) };
            DataContractSerializer serializer = new DataContractSerializer(typeof(T), knownTypes);

            using (MemoryStream memoryStream = new MemoryStream())
            using (XmlTextWriter xmlWriter = new XmlTextWriter(memoryStream, Encoding.UTF8))
            {
                serializer.WriteObject(xmlWriter, obj);
                // Flushing pushes the writer's buffered output into the stream. Without it, the
                // text read back would be cut short.
                xmlWriter.Flush();
                // The stream is rewound because writing left its position at the end, where
                // reading would return an empty string.
                memoryStream.Position = 0;
                using (StreamReader reader = new StreamReader(memoryStream))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
