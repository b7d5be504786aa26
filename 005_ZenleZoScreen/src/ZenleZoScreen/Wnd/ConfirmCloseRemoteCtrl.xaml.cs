/*
 * Dialog asking whether to close remote control. Each new instance replaces the static Instance.
 * ShowDlg makes the receiver preview its owner and binds the controls to the task, and OK sets the
 * dialog result.
 */
using System.Windows;
using System.Windows.Controls;
using ZenleZoScreen.Models;

namespace ZenleZoScreen.Wnd
{
    public partial class ConfirmCloseRemoteCtrl : Window
    {
        public static ConfirmCloseRemoteCtrl Instance { get => CurConfirmWnd; }
        private static ConfirmCloseRemoteCtrl CurConfirmWnd = null;

        public ConfirmCloseRemoteCtrl()
        {
            InitializeComponent();
            CurConfirmWnd = this;
        }

        public void ShowDlg(TaskInfo task)
        {
            // An owned window stays above its owner and minimizes with it.
            this.Owner = ReceiverPreviewWnd.Instance;
            Visibility = Visibility.Visible;

            EnableControls(task);
        }

        public void HideDlg()
        {
            Visibility = Visibility.Hidden;
        }

        private void EnableControls(TaskInfo task)
        {
            // Controls read the task's properties through bindings on DataContext.
            DataContext = task;
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            // Sets the value a ShowDialog call returns, which also closes the window.
            DialogResult = true;
        }
    }
}
