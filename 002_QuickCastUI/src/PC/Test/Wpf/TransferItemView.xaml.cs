/*
 * A test window that can be dragged with the left mouse button and, once loaded, slides in from
 * the right edge of the work area near the top of the screen.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace PC.Test.Wpf
{
    /// <summary>
    /// TransferItemView.xaml 的交互逻辑
    /// </summary>
    public partial class TransferItemView : Window
    {

        public TransferItemView()
        {
            InitializeComponent();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            double orgLeft = SystemParameters.WorkArea.Right - 10;
            this.Top = 10;
            DoubleAnimation dontScrollAnimation = new DoubleAnimation();
            dontScrollAnimation.Duration = new Duration(TimeSpan.FromMilliseconds(500));
            dontScrollAnimation.From = orgLeft;
            // The Left value moves over 500 ms so the right edge ends 10 px inside the work area:
            // with Right 1920 and width 300, Left goes from 1910 to 1610.
            dontScrollAnimation.To = (orgLeft - this.ActualWidth);
            this.BeginAnimation(Window.LeftProperty, dontScrollAnimation);
        }

    }
}
