using System.IO;
using System.Windows;
using simSpeedwayScoreboard.Message;
using X2;

namespace simTiming
{
    /// <summary>
    /// Live heat timing: every message raised is kept, and the whole list is processed again into
    /// the view model.
    /// </summary>
    public partial class MainWindow : Window
    {
        public RiderDatabase riderDatabase = new RiderDatabase();
        public X2Adaptor x2Adaptor;

        private readonly MainViewModel viewModel = new MainViewModel();
        private readonly List<IEventMessage> eventMessages = new List<IEventMessage>();

        public MainWindow()
        {
            InitializeComponent();
            DataContext = viewModel;

            riderDatabase.Sync(Path.Combine(AppContext.BaseDirectory, "riders.xml"));

            // The stored password is kept encrypted; an empty setting logs in with none.
            string encryptedPassword = Properties.Settings.Default.X2Password;
            x2Adaptor = new X2Adaptor(new X2Connection(), RaiseSpeedwayEvent);
            x2Adaptor.Connect(Properties.Settings.Default.X2Username,
                string.IsNullOrEmpty(encryptedPassword) ? string.Empty : EncryptionHelper.DecryptString(encryptedPassword));
        }

        public void RaiseSpeedwayEvent(IEventMessage eventMessage)
        {
            // Passings come on the adaptor's thread, so re-enter on the UI thread.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() => RaiseSpeedwayEvent(eventMessage));
                return;
            }

            eventMessages.Add(eventMessage);
            TimingProcessor.Process(eventMessages, viewModel, riderDatabase);
        }

        private void ButtonStartHeat_Click(object sender, RoutedEventArgs e)
        {
            // Stamped with the adaptor's clock, so the passings are timed against the same clock.
            RaiseSpeedwayEvent(new HeatStartMessage { DateTime = x2Adaptor.GetLocalDateTime });
        }

        private void MenuX2Adaptor_Click(object sender, RoutedEventArgs e)
        {
            new X2AdaptorAdmin(this).Show();
        }

        private void MenuHelp_Click(object sender, RoutedEventArgs e)
        {
            new Help().Show();
        }
    }
}
