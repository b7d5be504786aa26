/*
 * A draggable window with no view model set in code behind. Its close button hides it so the
 * instance can be reused, and its connect button does nothing here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace QuickCastUI.Views
{
    /// <summary>
    /// DeviceFindDialog.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceFindDialog : Window
    {
        public DeviceFindDialog()
        {
            InitializeComponent();
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Button_CloseWindow(object sender, RoutedEventArgs e)
        {
            // Hiding keeps the window instance reusable, since a closed WPF window cannot be shown
            // again.
            this.Hide();
        }

        private void ConnectBtn_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
