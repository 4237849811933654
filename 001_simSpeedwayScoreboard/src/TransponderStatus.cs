/*
 * Kept per helmet colour in a heat; it becomes Detected once that colour's transponder is seen.
 */
namespace simSpeedwayScoreboard
{
    public enum TransponderStatus
    {
        None,
        Detected
    }
}
