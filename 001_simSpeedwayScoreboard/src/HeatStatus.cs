namespace simSpeedwayScoreboard
{
    /// <summary>
    /// A new heat is not started; HeatStart makes it running and HeatResult makes it run.
    /// </summary>
    public enum HeatStatus
    {
        notstarted,
        running,
        run
    }
}
