using System.Windows;

namespace simTiming
{
    public partial class App : Application
    {
    }
}
