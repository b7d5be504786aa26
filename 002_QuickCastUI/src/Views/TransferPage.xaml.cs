/*
 * Hosts the transfer view model: the constructor gives it this control's Dispatcher, then makes it
 * the DataContext.
 */
using System.Windows.Controls;
using QuickCastUI.ViewModels;

namespace QuickCastUI.Views
{
    /// <summary>
    /// TransferPage.xaml 的交互逻辑
    /// </summary>
    public partial class TransferPage : UserControl
    {
        TransferViewModel mViewModel = null;
        public TransferPage(TransferViewModel viewModel)
        {
            InitializeComponent();
            viewModel.viewDispatcher = this.Dispatcher;
            mViewModel = viewModel;
            this.DataContext = mViewModel;
        }
    }
}
