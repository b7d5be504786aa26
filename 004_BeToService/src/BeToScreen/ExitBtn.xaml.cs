using System.Windows;
using System.Windows.Controls;

namespace BeToScreen
{
    /// <summary>
    /// Interaction logic for ExitBtn.xaml
    /// </summary>
    public partial class ExitBtn : Window
    {
        public ExitBtn()
        {
            InitializeComponent();
        }

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
