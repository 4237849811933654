namespace simSpeedwayScoreboard
{
    /// <summary>
    /// DNF comes first, so a place left unset in a HeatResultMessage reads as no rider.
    /// </summary>
    public enum HelmetColour
    {
        DNF,
        Red,
        Blue,
        White,
        Yellow,
        Green,
        Black
    }
}
