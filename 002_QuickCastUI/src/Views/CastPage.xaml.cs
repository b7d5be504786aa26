/*
 * A region page bound to MainPageViewModel. It hands its own dispatcher to the view model so the
 * view model can post updates to this page's thread.
 */
using System.Windows;
using System.Windows.Controls;
using Prism.Regions;
using QuickCastUI.Utils;
using QuickCastUI.ViewModels;
using QuickCastUI.Views.Dialog;

namespace QuickCastUI.Views
{
    /// <summary>
    /// CastPage.xaml 的交互逻辑
    /// </summary>
    public partial class CastPage : UserControl
    {
        MainPageViewModel mViewModel = null;
        public CastPage(MainPageViewModel viewModel)
        {
            InitializeComponent();
            viewModel.viewDispatcher = this.Dispatcher;
            mViewModel = viewModel;
            this.DataContext = mViewModel;
        }
    }
}
