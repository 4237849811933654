/*
 * A serializable rider with a name, lap lists grouped by an int key, a completed-lap count and two
 * transponder IDs. Equality and hashing use RiderId alone.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace simSpeedwayScoreboard
{
    [Serializable]
    [DataContract]
    public class Rider
    {
        [DataMember]
        public string RiderId { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public Dictionary<int, List<Lap>> Laps { get; set; } = new Dictionary<int,List<Lap>>();
        [DataMember]
        public int NumberOfLapsComplete { get; set; }
        [DataMember]
        public uint TransponderID { get; set; }
        [DataMember]
        public uint TransponderID2 { get; set; }
        /// <summary>
        /// Returns a new blank instance on every read, so two Empty values are different objects,
        /// yet Equals holds because both RiderIds are null.
        /// </summary>
        public static Rider Empty => new Rider();
        public override bool Equals(object obj)
        {
            // Requires an exact type match, so an instance of a subclass never equals a Rider.
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }
            
            var other = (Rider)obj;
            
            return string.Equals(this.RiderId, other.RiderId);
        }
        
        public override int GetHashCode()
        {
            // A null RiderId hashes to 0, consistent with Equals treating two null ids as equal.
            return RiderId?.GetHashCode() ?? 0;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
