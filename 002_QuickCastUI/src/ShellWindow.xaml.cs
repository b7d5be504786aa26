/*
 * The main window. Prism builds it with its view model injected. The constructor gives that view
 * model the window's dispatcher, binds to it and registers the cast and transfer pages in the main
 * region. Once the root grid loads, it navigates to the cast page.
 */
using QuickCastUI.Models;
using QuickCastUI.ViewModels;
using QuickCastUI.Views;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace QuickCastUI
{
    /// <summary>
    /// ShellWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ShellWindow : Window
    {
        ShellWindowViewModel mViewModel = null;
        public ShellWindow(ShellWindowViewModel viewModel)
        {
            InitializeComponent();
            // The view model gets the dispatcher before it becomes the DataContext, so it can
            // marshal updates to this window's thread.
            viewModel.viewDispatcher = this.Dispatcher;
            mViewModel = viewModel;
            this.DataContext = mViewModel;
            LoadModule();
        }

        public void LoadModule()
        {
            var regionManager = mViewModel.mRegionManager;
            // Registering by type lets the region create each page when it is set up, so each page
            // gets its view model injected.
            regionManager.RegisterViewWithRegion(RegionNames.MainRegion, typeof(CastPage));
            regionManager.RegisterViewWithRegion(RegionNames.MainRegion, typeof(TransferPage));
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void RootGrid_Loaded(object sender, RoutedEventArgs e)
        {
            // Navigation waits for Loaded because the region host in the XAML must exist first.
            mViewModel.mRegionManager.RequestNavigate(RegionNames.MainRegion, PageUri.CastPage);
        }

        private void ButtonSwitchLanguage_Click(object sender, RoutedEventArgs e)
        {
            mViewModel.SwitchLanguage();
        }

        private void Min_Click(object sender, RoutedEventArgs e)
        {
            // Minimizing goes through the view model's CurrentWindowState rather than setting
            // WindowState directly.
            mViewModel.CurrentWindowState = WindowState.Minimized;
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
