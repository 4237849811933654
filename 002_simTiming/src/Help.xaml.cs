/*
 * Window code-behind whose constructor only loads its markup-defined layout.
 */
using System.Windows;

namespace simTiming
{
    public partial class Help : Window
    {
        public Help()
        {
            InitializeComponent();
        }
    }
}
