// Stand-in for the X2 decoder system's SDK and server, which are found over Bonjour on site and
// cannot be had here. It logs in to nothing; a passing reaches PassingReceived only through
// DeliverPassing, as the server would send it.
using System;

namespace X2
{
    /// <summary>
    /// One crossing of the timing loop as the server reports it, in UTC.
    /// </summary>
    public record X2Passing(uint TransponderId, DateTime TimeUtc, int Hits, int Signal,
        bool LowHits, bool LowSignal, bool LowBattery);

    public class X2Connection
    {
        public event Action<X2Passing>? PassingReceived;

        /// <summary>
        /// This machine's clock stands in for the server's.
        /// </summary>
        public DateTime ServerTimeUtc => DateTime.UtcNow;

        public void Connect(string username, string password)
        {
        }

        public void DeliverPassing(X2Passing passing)
        {
            PassingReceived?.Invoke(passing);
        }
    }
}
