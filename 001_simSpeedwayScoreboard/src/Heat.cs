/*
 * Tracks one heat: which rider rides in each helmet colour, a per-colour transponder status,
 * riders seen on track, and a Result keyed by place. RiderFinishedRace appends finishers in
 * arrival order with their times. SetHeatResult later rebuilds Result in the declared order,
 * reuses recorded entries by colour, and marks the heat run. Score only counts points once the
 * status is run. SetRiderReplacement changes RiderIds, and SetHeatResult reads RiderIds for any
 * colour with no recorded finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace simSpeedwayScoreboard
{
    [Serializable]
    [DataContract]
    public class Heat
    {
        [DataMember]
        public Dictionary<HelmetColour, string> RiderIds { get; set; } = new Dictionary<HelmetColour, string>();
        /// <summary>
        /// All six colours start at None, so a lookup for any of them finds a key.
        /// </summary>
        [DataMember]
        public Dictionary<HelmetColour, TransponderStatus> TransponderStatus { get; set; } = new Dictionary<HelmetColour, TransponderStatus>
        {
            {HelmetColour.Red, simSpeedwayScoreboard.TransponderStatus.None},
            {HelmetColour.Blue, simSpeedwayScoreboard.TransponderStatus.None},
            {HelmetColour.White, simSpeedwayScoreboard.TransponderStatus.None},
            {HelmetColour.Yellow, simSpeedwayScoreboard.TransponderStatus.None},
            {HelmetColour.Green, simSpeedwayScoreboard.TransponderStatus.None},
            {HelmetColour.Black, simSpeedwayScoreboard.TransponderStatus.None}
        };
        [DataMember]
        public List<Rider> UnexpectedRiders { get; set; } = new List<Rider>();
        [DataMember]
        public List<Rider> DetectedRiders { get; set; } = new List<Rider>();
        [DataMember]
        public List<string > Information { get; set; } = new List<string>();
        [DataMember]
        public HeatStatus HeatStatus { get; set; }
        [DataMember]
        public DateTime StartTime { get; set; }
        /// <summary>
        /// Keyed by finishing place starting at 1; Score passes each key to Score.GetScore as the
        /// position.
        /// </summary>
        [DataMember]
        public Dictionary<int, ResultInfo> Result { get; set; } = new Dictionary<int, ResultInfo>(); 
        public Score Score
        {
            get
            {
                // Only a heat with status run scores; any other status returns Score.Empty even if
                // Result holds finishers. E.g. Red 1st, White 2nd and Blue 3rd give home 3+1=4 and
                // away 2.
                if (HeatStatus == HeatStatus.run)
                {
                    var riderTotal = new Score(0,0);
                    foreach (var kv in Result)
                    {
                        riderTotal = riderTotal + Score.GetScore(kv.Key, kv.Value.HelmetColour);
                    }
                    return riderTotal;
                }
                return Score.Empty;
            }
        }
        /// <summary>
        /// Builds a new, empty result; rider times recorded during the race are kept by looking
        /// each colour up in the old Result while places are reassigned.
        /// </summary>
        public void SetHeatResult(HelmetColour first, HelmetColour second, HelmetColour third,
                                    HelmetColour fourth, HelmetColour fith, HelmetColour sixth)
        {
            
            // The old Result stays in place until all six places have been processed, because
            // SetHeatResultRider reads it to find recorded entries.
            var newResult = new Dictionary<int,ResultInfo>();

            // A DNF in a place leaves that key absent, so places can have gaps: Red first, DNF
            // second and Blue third give keys 1 and 3 only.
            SetHeatResultRider(1, first, newResult);
            SetHeatResultRider(2, second, newResult);
            SetHeatResultRider(3, third, newResult);
            SetHeatResultRider(4, fourth, newResult);
            SetHeatResultRider(5, fith, newResult);
            SetHeatResultRider(6, sixth, newResult);
            
            Result = newResult;
            HeatStatus = HeatStatus.run;
        }

        private void SetHeatResultRider(int place, HelmetColour helmetColour, Dictionary<int,ResultInfo> newResult)
        {
            if (helmetColour != HelmetColour.DNF)
            {
                // Single throws if two old entries share this colour.
                if (Result.Any(x => x.Value.HelmetColour == helmetColour))
                {
                    var foundRider = Result.Single(x => x.Value.HelmetColour == helmetColour).Value;
                    newResult[place] = foundRider;
                }
                else
                {
                    // A colour with no recorded finish gets a zero time and its rider id from
                    // RiderIds, which throws KeyNotFoundException if that colour was never
                    // assigned a rider.
                    var notOnTrackRider = new ResultInfo
                    {
                        HelmetColour = helmetColour,
                        RaceTime = TimeSpan.Zero,
                        RiderID = RiderIds[helmetColour]
                    };
                    newResult.Add(place, notOnTrackRider);
                }
            }
        }

        /// <summary>
        /// The next place is Result.Count+1, so places follow call order: the third call records
        /// place 3. Single throws unless exactly one colour holds this rider id. Add throws if that
        /// place already exists, e.g. Count 2 with keys 1 and 3 left by SetHeatResult.
        /// </summary>
        public void RiderFinishedRace(string FinishedRiderId, TimeSpan raceTime)
        {
            var riderId = RiderIds.Single(x => x.Value == FinishedRiderId);
            Result.Add(Result.Count+1, new ResultInfo
            {
                RaceTime = raceTime,
                RiderID = FinishedRiderId,
                HelmetColour=riderId.Key
            });

        }

        public void SetRiderReplacement(string replacementRiderId, HelmetColour helmetColour)
        {
            // Adds or overwrites the colour's rider id; entries already in Result keep the old id.
            RiderIds[helmetColour] = replacementRiderId;
        }

        public void ResetResult()
        {
            // Clears all places but leaves HeatStatus unchanged, so a heat already marked run then
            // scores 0-0.
            Result = new Dictionary<int, ResultInfo>();
        }

        public override string ToString()
        {
            var output = new StringBuilder();
            output.AppendLine($"Status: {HeatStatus}");
            // The score line is added only for a heat whose status is run.
            if (HeatStatus == HeatStatus.run)
            {
                output.AppendLine($"-- Result: {Score} --");
            }

            return output.ToString();
        }
    }
}
