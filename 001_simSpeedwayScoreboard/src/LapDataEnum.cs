using System;

namespace simSpeedwayScoreboard
{
    /// <summary>
    /// Warnings the detector gave for the passing that closed a lap.
    /// </summary>
    [Flags]
    public enum LapDataEnum
    {
        None = 0,
        LowHits = 1,
        LowSignal = 2,
        LowBattery = 4
    }
}
