using simSpeedwayScoreboard.Message;

namespace simTiming
{
    /// <summary>
    /// Orders event messages by their DateTime, earliest first.
    /// </summary>
    public class EventMessageDateTimeComparer : IComparer<IEventMessage>
    {
        public int Compare(IEventMessage? x, IEventMessage? y)
        {
            return x!.DateTime.CompareTo(y!.DateTime);
        }
    }
}
