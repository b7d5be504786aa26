using System.Windows;
using System.Windows.Controls;
using static BeToScreen.MainWindow;

namespace BeToScreen
{
    public partial class ConfirmReCast : Window
    {
        public ConfirmReCast()
        {
            InitializeComponent();
            tbMsg.Text = GetString("ReCastMsg");
            btnOK.Content = GetString("OK");
            btnCancel.Content = GetString("Cancel");
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
