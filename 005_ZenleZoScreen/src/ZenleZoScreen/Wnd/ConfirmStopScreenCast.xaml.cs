/*
 * Dialog confirming that screen casting should stop; OK sets DialogResult to true, which a
 * ShowDialog caller receives, and closes the window.
 */
using System.Reflection.Emit;
using System.Windows;
using System.Windows.Controls;

namespace ZenleZoScreen.Wnd
{
    /// <summary>
    /// Interaction logic for ConfirmStopScreenCast.xaml
    /// </summary>
    public partial class ConfirmStopScreenCast : Window
    {
        public ConfirmStopScreenCast()
        {
            InitializeComponent();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
