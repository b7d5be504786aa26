/*
 * A draggable window bound to MainPageViewModel. Unlike CastPage, it does not hand its dispatcher
 * to the view model. Its close button only hides the window, so the same instance can be shown
 * again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuickCastUI.Utils;
using QuickCastUI.ViewModels;

namespace QuickCastUI.Views
{
    /// <summary>
    /// DeviceCastModeDialog.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceCastModeDialog : Window
    {
        MainPageViewModel mViewModel = null;
        public DeviceCastModeDialog(MainPageViewModel viewModel)
        {
            InitializeComponent();
            mViewModel = viewModel;
            this.DataContext = mViewModel;
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Button_CloseWindow(object sender, RoutedEventArgs e)
        {
            // Hide rather than Close, because WPF cannot show a closed window again.
            this.Hide();
        }

    }
}
