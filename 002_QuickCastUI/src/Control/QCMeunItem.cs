/*
 * Extends MenuItem with three dependency properties a menu template can read: visibilities for a
 * toggle button and an update tag, both Hidden by default, and an IsCheck flag that starts true.
 * None of them has a change callback, and the wrappers only forward to GetValue and SetValue.
 */
using System.Windows;
using System.Windows.Controls;

namespace QuickCastUI.Control
{
    /// <summary>
    /// No default style key is overridden, so the item uses MenuItem's default style unless a style
    /// is applied to it.
    /// </summary>
    public class QCMeunItem : MenuItem
    {
        /// <summary>
        /// ToggleButton是否显示
        /// </summary>
        public static readonly DependencyProperty ShowToggleButtonProperty =
                       DependencyProperty.Register("ShowToggleButton", typeof(Visibility), typeof(QCMeunItem), new PropertyMetadata(Visibility.Hidden));

        public static readonly DependencyProperty ShowUpdateTagProperty =
            DependencyProperty.Register("ShowUpdateTag", typeof(Visibility), typeof(QCMeunItem), new PropertyMetadata(Visibility.Hidden));

        /// <summary>
        /// IsCheck is separate from MenuItem's own IsChecked: setting one leaves the other
        /// unchanged, and IsCheck stays true until it is set.
        /// </summary>
        public static readonly DependencyProperty IsCheckProperty =
            DependencyProperty.Register("IsCheck", typeof(bool), typeof(QCMeunItem), new PropertyMetadata(true));

        public Visibility ShowToggleButton
        {
            get
            {
                return (Visibility)GetValue(ShowToggleButtonProperty);
            }
            set
            {
                SetValue(ShowToggleButtonProperty, value);
            }
        }

        public Visibility ShowUpdateTag
        {
            get
            {
                return (Visibility)GetValue(ShowUpdateTagProperty);
            }
            set
            {
                SetValue(ShowUpdateTagProperty, value);
            }
        }

        public bool IsCheck
        {
            get
            {
                return (bool)GetValue(IsCheckProperty);
            }
            set
            {
                SetValue(IsCheckProperty, value);
            }
        }
    }

}
