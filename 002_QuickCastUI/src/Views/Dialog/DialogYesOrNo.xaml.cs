/*
 * Code-behind of the yes/no dialog view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace QuickCastUI.Views.Dialog
{
    /// <summary>
    /// DialogYesOrNo.xaml 的交互逻辑（DataContext 由对话框服务设置）
    /// </summary>
    public partial class DialogYesOrNo : UserControl
    {
        public DialogYesOrNo()
        {
            InitializeComponent();
        }
    }
}
