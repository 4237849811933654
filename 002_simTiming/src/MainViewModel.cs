/*
 * Holds four-slot rider display state for a heat and raises PropertyChanged so bound controls
 * refresh. Each setter stores its value, then announces its own name and any computed text derived
 * from it. Empty arrays are turned into four zeros so the computed getters can index them.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace simTiming
{
    public class MainViewModel : INotifyPropertyChanged
    {
        private string[] riderNames;
        public string[] RiderNames 
        { 
            get => riderNames;
            set
            {
                riderNames = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(RiderNames)));
            }
        }

        private int[] lapsCompleted;
        public int[] LapsCompleted
        {
            get => lapsCompleted;
            set
            {
                // An empty array becomes four zeros so that index 0 stays readable for
                // HeatDurationString; null is stored as given.
                if (value != null && value.Count() == 0)
                {
                    lapsCompleted = new int[4] { 0, 0, 0, 0 };
                }
                else
                {
                    lapsCompleted = value;
                }
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(LapsCompleted)));
            }
        }

        private TimeSpan[] riderTimeDifference;
        public TimeSpan[] RiderTimeDifference
        {
            get => riderTimeDifference;
            set
            {
                if (value != null && value.Count() == 0)
                {
                    riderTimeDifference = [TimeSpan.Zero, TimeSpan.Zero, TimeSpan.Zero, TimeSpan.Zero];
                }
                else
                {
                    riderTimeDifference = value;
                }
                // Besides its own name, this also announces the formatted text and RiderNames, so
                // both the gap and name displays refresh.
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(RiderTimeDifference)));
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs($"{nameof(RiderTimeDifferenceDisplay)}"));
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(RiderNames)));
            }
        }

        /// <summary>
        /// Only the seconds component and three fractional digits are shown, so 1.5 s gives
        /// "+1.500" and 65.25 s gives "+5.250".
        /// </summary>
        public string[] RiderTimeDifferenceDisplay => riderTimeDifference.Select(x => $"+{x.ToString(@"s\.fff")}").ToArray();

        private DateTime heatStartTime;
        public DateTime HeatStartTime
        {
            get => heatStartTime;
            set
            {
                heatStartTime = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HeatStartTime)));
            }
        }

        private TimeSpan heatDuration;
        public TimeSpan HeatDuration
        {
            get => heatDuration;
            set
            {
                heatDuration = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HeatDuration)));
                // HeatDurationString is computed from heatDuration, so it has to be announced here
                // as well.
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs($"{nameof(HeatDurationString)}"));
            }
        }

        public string HeatDurationString 
        {
            get
            {
                // While the first rider has fewer than 4 laps, whole seconds are shown, and after
                // that three decimals: 12.3456 s gives "12", then "12.346", in the current
                // culture.
                if (lapsCompleted[0] < 4)
                {
                    return Math.Round(heatDuration.TotalSeconds).ToString();
                }
                return Math.Round(heatDuration.TotalSeconds, 3).ToString(); 
            }
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        public MainViewModel()
        {
            // RiderNames goes through its setter, while the other arrays are set on their fields
            // directly, so every array has four entries before any binding reads it.
            RiderNames = ["", "", "", ""];
            lapsCompleted = [0, 0, 0, 0];
            riderTimeDifference = [TimeSpan.Zero, TimeSpan.Zero, TimeSpan.Zero, TimeSpan.Zero];
        }
    }
}
