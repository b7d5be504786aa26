using System.Reflection.Emit;
using System.Windows;
using System.Windows.Controls;

namespace BeToScreen
{
    /// <summary>
    /// Interaction logic for ConfirmStopScreenCast.xaml
    /// </summary>
    public partial class ConfirmStopScreenCast : Window
    {
    }
}
