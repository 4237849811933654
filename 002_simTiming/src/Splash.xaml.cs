/*
 * Runs on splash load: shows the version, starts the update-and-licence check, and either opens
 * MainWindow after a pause or reveals the licence-key controls. Progress and completion callbacks
 * can arrive off the UI thread, so each re-invokes itself through the Dispatcher before touching
 * controls. Loading also checks for the Bonjour service and launches its installer if the status
 * can't be read.
 */
using Serilog;
using simAuthSquirrel;
using System;
using System.Diagnostics;
using System.ServiceProcess;
using System.Threading.Tasks;
using System.Windows;

namespace simTiming
{
    /// <summary>
    /// Interaction logic for Splash.xaml
    /// </summary>
    public partial class Splash : Window
    {
        public Splash()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            VersionLabel.Content = $"Version: {AuthSquirrel.VersionNumber}";

            // The continuation runs on a thread-pool thread, so UpdateAndValidateCompleted
            // marshals itself back to the UI thread. A faulted or cancelled task counts as not
            // valid, so the status and the licence box are shown.
            AuthSquirrel.UpdateAndValidate(ReportProgress)
                .ContinueWith(isValid => UpdateAndValidateCompleted(isValid.IsCompletedSuccessfully && isValid.Result));

            SetupBonjour();
        }

        private void SetupBonjour()
        {
            using var svc = new ServiceController("Bonjour Service");

            // Reading Status throws when the service can't be queried, for example when it isn't
            // installed, which sends control to the installer branch.
            try
            {
                Log.Information($"Bonjour service status: {svc.Status}");
            }
            catch (Exception)
            {
                using var installer = new Process
                {
                    StartInfo = { FileName = "msiexec", Arguments = "/i \"Bonjour64.msi\" /passive" }
                };
                // The installer is started but not awaited, so the splash carries on while msiexec
                // runs in passive mode.
                installer.Start();
            }
        }

        private void ReportProgress(int message)
        {
            // If called from a worker thread, rerun this method synchronously on the UI thread and
            // stop here.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() => ReportProgress(message));
                return;
            }

            AutoUpdateLabel.Visibility = Visibility.Visible;
            StatusLabel.Content = $"Downloading update: {message}%";            
        }
        private async void UpdateAndValidateCompleted(bool isValid)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() => UpdateAndValidateCompleted(isValid));
                return;
            }

            StatusLabel.Content = $"{AuthSquirrel.LicenceStatus} - {AuthSquirrel.LicenceMessage}";

            if (!isValid)
            {
                btnApplyLicence.Visibility = Visibility.Visible;
                txtLicenceKey.Visibility = Visibility.Visible;
                LicenceKeyLabel.Visibility = Visibility.Visible;
            }
            else
            {
                // On success the status text stays visible for three seconds before the main
                // window replaces the splash.
                await Task.Delay(TimeSpan.FromSeconds(3));
                new MainWindow().Show();
                Close();
            }
        }

        private void btnApplyLicence_Click(object sender, RoutedEventArgs e)
        {
            // Register's result goes through the same completion path, so a rejected key leaves
            // the licence controls showing.
            UpdateAndValidateCompleted(AuthSquirrel.Register(txtLicenceKey.Text));
        }
    }
}
