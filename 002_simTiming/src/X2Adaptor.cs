/*
 * Turns each passing the X2 connection reports into a PassingMessage in local time and hands it to
 * the callback given at construction, which MainWindow and the tests use to add the message to
 * their list and process it. The constructor subscribes at once, so Connect only passes the login
 * through.
 */
using simSpeedwayScoreboard.Message;
using X2;

namespace simTiming
{
    /// <summary>
    /// Hands each passing the X2 connection reports on as a PassingMessage in local time.
    /// </summary>
    public class X2Adaptor
    {
        private readonly X2Connection x2Connection;
        private readonly Action<IEventMessage> raiseSpeedwayEvent;

        public X2Adaptor(X2Connection x2Connection, Action<IEventMessage> raiseSpeedwayEvent)
        {
            this.x2Connection = x2Connection;
            this.raiseSpeedwayEvent = raiseSpeedwayEvent;
            // Subscribing here means the callback runs on whatever thread raises PassingReceived,
            // which is why MainWindow moves it back onto its UI thread.
            x2Connection.PassingReceived += PassingReceived;
        }

        /// <summary>
        /// The X2 server's clock in local time.
        /// </summary>
        public DateTime GetLocalDateTime => x2Connection.ServerTimeUtc.ToLocalTime();

        public void Connect(string username, string password)
        {
            x2Connection.Connect(username, password);
        }

        private void PassingReceived(X2Passing passing)
        {
            raiseSpeedwayEvent(new PassingMessage
            {
                TransponderID = passing.TransponderId,
                DateTime = passing.TimeUtc.ToLocalTime(),
                Hits = passing.Hits,
                Signal = passing.Signal,
                HasHitsWarning = passing.LowHits,
                HasSignalWarning = passing.LowSignal,
                HasBatteryWarning = passing.LowBattery
            });
        }
    }
}
