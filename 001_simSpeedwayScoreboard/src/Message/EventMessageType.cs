/*
 * Tags each message kind; StorageTests builds one message per member in this declared order.
 */
namespace simSpeedwayScoreboard.Message
{
    public enum EventMessageType
    {
        Setup,
        HeatResult,
        HeatStart,
        Passing,
        RiderReplacement,
        DisplayRiderLaps,
        TransponderOverride,
        DetectorEnable,
        PracticeMode,
        DisplayLineup
    }
}
