using System.Windows;
using System.Windows.Controls;
using static BeToScreen.MainWindow;

namespace BeToScreen
{
    public partial class ConfirmStopScreenCast : Window
    {
    }
}
