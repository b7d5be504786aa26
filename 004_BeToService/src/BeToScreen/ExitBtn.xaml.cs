using System.Windows;
using System.Windows.Controls;

namespace BeToScreen
{
    /// <summary>
    /// Interaction logic for ExitBtn.xaml
    /// </summary>
    public partial class ExitBtn : Window
    {
    }
}
