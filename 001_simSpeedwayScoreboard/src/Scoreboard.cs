/*
 * Holds a whole meeting's state: heats 1 to 16 created in the constructor, the rider pool, the
 * teams and the display flags. Score sums every heat's Score, which only counts heats marked run.
 * CurrentHeat and CurrentHeatNumber pick the first heat that is notstarted or running, or fall
 * back to the last heat. The team helpers resolve each RiderLinks id against Riders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace simSpeedwayScoreboard
{
    [Serializable]
    [DataContract]
    public class Scoreboard
    {
        [DataMember]
        public Dictionary<int, Heat> Heats { get; set; } = new Dictionary<int, Heat>();
        
        [DataMember]
        public List<Rider> Riders { get; set; } = new List<Rider>();

        [DataMember]
        public List<SuggestedMessage> SuggestedMessages { get; set; } = new List<SuggestedMessage>();

        [DataMember]
        public List<string > FunFacts { get; set; }= new List<string>();

        [DataMember]
        public Dictionary<int, List<Tuple<uint, uint>>> TransponderReplacements { get; set; } = new Dictionary<int, List<Tuple<uint, uint>>>();

        [DataMember]
        public string[] InProgressResultName { get; set; } = new string[4];
        [DataMember]
        public string[] InProgressResultColour { get; set; } = new string[4];
        
        [DataMember]
        public List<Practicer> Practicers { get; set; } = new List<Practicer>();

        public Scoreboard()
        {
            // Heats are added in key order 1 to 16. CurrentHeat and CurrentHeatNumber rely on the
            // dictionary enumerating them in that order for First and Last.
            for (int hc = 1; hc <= 16; hc++)
            {
                this.Heats.Add(hc, new Heat());
            }
        }

        [DataMember]
        public bool isSetup { get; set; }

        [DataMember]
        public bool isDetectorEnabled { get; set; }
        
        [DataMember]
        public bool isPracticeMode { get; set; }

        [DataMember]
        public bool DisplayRiderLaps { get; set; }
        [DataMember]
        public bool DisplayLineup { get; set; }

        [DataMember]
        public Team HomeTeam { get; set; }
        [DataMember]
        public Team AwayTeam { get; set; }

        [DataMember]
        public bool isIndividual { get; set; }
        
        [DataMember]
        public bool isPeterCraven { get; set; }

        [DataMember]
        public string EventID { get; set; }

        public Score Score
        {
            get
            {
                var total = new Score(0, 0);
                // Sums all 16 heats; a heat not marked run adds 0-0.
                foreach (var heat in this.Heats.Values)
                {
                    total = total + heat.Score;
                }
                
                return total;
            }
        }
        public Heat CurrentHeat
        {
            get
            {
                // When no heat is notstarted or running, the last heat added (16) is returned, so
                // callers always get a heat.
                if (Heats.Any(x => x.Value.HeatStatus == HeatStatus.notstarted || x.Value.HeatStatus == HeatStatus.running))
                {
                    return Heats.First(x => x.Value.HeatStatus == HeatStatus.notstarted || x.Value.HeatStatus == HeatStatus.running)
                        .Value;
                }
                
                return Heats.Last().Value;
            }
        }

        /// <summary>
        /// Uses the same selection as CurrentHeat but returns the key: heats 1 to 3 marked run and
        /// heat 4 notstarted give 4.
        /// </summary>
        public int CurrentHeatNumber
        {
            get
            {
                if (Heats.Any(x => x.Value.HeatStatus == HeatStatus.notstarted || x.Value.HeatStatus == HeatStatus.running))
                {
                    return Heats.First(x => x.Value.HeatStatus == HeatStatus.notstarted || x.Value.HeatStatus == HeatStatus.running).Key;
                }
                return Heats.Last().Key;
                
            }
        }
        /// <summary>
        /// Recomputed on every read from the current heat's RiderIds.
        /// </summary>
        public Dictionary<HelmetColour, Rider> CurrentHeatRiders => 
        ScoreBoardHelpers.GetRiders(this, Heats[CurrentHeatNumber].RiderIds);
        
        public Dictionary<int, Rider> GetTeamRiders(Team team)
        {
            Dictionary<int, Rider> teamRiders = new Dictionary<int, Rider>();
            // Single throws if a linked id matches no rider or several riders in Riders. The
            // result reuses the RiderLinks keys.
            foreach (KeyValuePair<int, string> riderGuid in team.RiderLinks) 
                teamRiders.Add(riderGuid.Key, Riders.Single(x=>x.RiderId == riderGuid.Value));
            
            return teamRiders;
        }

        public Dictionary<int, Rider> GetIndividualRiders(Scoreboard scoreboard)
        {
            Dictionary<int, Rider> teamRiders = new Dictionary<int, Rider>();
            // Reads HomeTeam from the passed scoreboard but resolves ids against this instance's
            // Riders; a null HomeTeam throws.
            foreach (KeyValuePair<int, string> riderGuid in scoreboard.HomeTeam.RiderLinks)
            {
                teamRiders.Add(riderGuid.Key, Riders.Single(x => x.RiderId == riderGuid.Value));
            }
                

            return teamRiders;
        }

        public Dictionary<int, Rider> GetReplacementRiders(HelmetColour riderBeingReplaced)
        {
            // Red and Blue count as home colours, as in Score.GetScore; every other colour,
            // including DNF, draws its replacements from AwayTeam.
            var replacementRiderTeam = riderBeingReplaced == HelmetColour.Red || riderBeingReplaced == HelmetColour.Blue
                ? HomeTeam
                : AwayTeam;
            return GetTeamRiders(replacementRiderTeam);
        }
    }
}
