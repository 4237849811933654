/*
 * A settings window for the X2 adaptor. It shows the saved username and decrypted password and the
 * rider database's sync state. Saving encrypts the password and persists both values. Test passing
 * injects a made-up passing into the main window's event flow.
 */
using System.Windows;
using simSpeedwayScoreboard.Message;

namespace simTiming;

/// <summary>
/// Interaction logic for X2AdaptorAdmin.xaml
/// </summary>
public partial class X2AdaptorAdmin : Window
{
    /// <summary>
    /// Gives access to the main window's rider database, adaptor and event raising.
    /// </summary>
    private MainWindow parent;

    public X2AdaptorAdmin(MainWindow mainWindow)
    {
        InitializeComponent();
        parent = mainWindow;
        // Bindings in this window resolve against the main window.
        DataContext = mainWindow;
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        txtUsername.Text = Properties.Settings.Default.X2Username;
        string encryptedPassword = Properties.Settings.Default.X2Password;
        // An empty stored password is left blank and not passed to the decryptor.
        if (!string.IsNullOrEmpty(encryptedPassword))
        {
            txtPassword.Password = EncryptionHelper.DecryptString(encryptedPassword);
        }

        // This displays the rider database's state when the window opens; it is not refreshed
        // afterwards.
        lblRiderMappingState.Content = "Sync time: " + parent.riderDatabase.lastSyncTime.ToString() 
            + "\nTransponder mapping count: " +  parent.riderDatabase.GetRiderCount().ToString();
    }

    private void ButtonSave_Click(object sender, RoutedEventArgs e)
    {
        // Encrypt the password before saving it
        string encryptedPassword = EncryptionHelper.EncryptString(txtPassword.Password);
        // Saving persists the username and password; the host field is not written here.
        Properties.Settings.Default.X2Username = txtUsername.Text;
        Properties.Settings.Default.X2Password = encryptedPassword;
        Properties.Settings.Default.Save();
    }

    private void ButtonTestPassing_Click(object sender, RoutedEventArgs e)
    {
        // Text that is not an unsigned integer is ignored, so no message is raised.
        if (uint.TryParse(txtTestTransponder.Text, out uint transponderNumber))
        {
            // The test passing uses the adaptor's local time and fixed hit and signal values.
            parent.RaiseSpeedwayEvent(new PassingMessage()
            {
                DateTime = parent.x2Adaptor.GetLocalDateTime,
                TransponderID = transponderNumber,
                Hits = 10,
                Signal = -5
            });
        }
    }
}
