/*
 * An immutable home/away points pair that supports addition. Places 1, 2 and 3 earn 3, 2 and 1
 * points. Red and Blue points go to home, White and Yellow points go to away, and any other colour
 * scores nothing.
 */
using System;
using System.Runtime.Serialization;

namespace simSpeedwayScoreboard
{
    [Serializable]
    [DataContract]
    public class Score
    {
        [DataMember]
        public int Home { get; }
        [DataMember]
        public int Away { get; }
        
        
        /// <summary>
        /// Always builds a new Score, so neither operand is changed; Heat and Scoreboard fold
        /// totals with this.
        /// </summary>
        public static Score operator +(Score a, Score b)
            => new Score(a.Home + b.Home, a.Away + b.Away);

        public static Score Empty => new Score(0,0);
        public Score(int home, int away)
        {
            Home = home;
            Away = away;
        }

        /// <summary>
        /// E.g. Yellow in place 2 gives Score(0, 2), and Green in place 1 gives Score(0, 0).
        /// </summary>
        public static Score GetScore(int position, HelmetColour helmetColour)
        {
            switch (helmetColour)
            {
                case HelmetColour.Red:
                case HelmetColour.Blue:
                    return new Score(GetPoints(position), 0);
                case HelmetColour.White:
                case HelmetColour.Yellow:
                    return new Score(0, GetPoints(position));
            }

            return new Score(0,0);
        }

        public static int GetPoints(int position)
        {
            switch (position)
            {
                case 1:
                    return 3;
                case 2:
                    return 2;
                case 3:
                    return 1;
                // Place 4 and beyond, as well as zero or a negative place, scores 0.
                default:
                    return 0;
            }
        }

        public override string ToString()
        {
            return String.Format($"Score: {Home} - {Away}");
        }
    }
}
