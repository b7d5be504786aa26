using System.Windows;
using System.Windows.Controls;

namespace ZenleZoScreen.Control
{
    /// <summary>
    /// One entry of the countdown panel's device list: the device name, the task id it casts
    /// under, and whether it is this PC's own cast.
    /// </summary>
    public class ListBoxItemImage : ListBoxItem
    {
        public static readonly DependencyProperty TitleProperty =
                DependencyProperty.Register("Title", typeof(string), typeof(ListBoxItemImage), new PropertyMetadata(null));

        public static readonly DependencyProperty IsLocalProperty =
                DependencyProperty.Register("IsLocal", typeof(bool), typeof(ListBoxItemImage), new PropertyMetadata(false));

        public static readonly DependencyProperty TaskIdProperty =
                DependencyProperty.Register("TaskId", typeof(long), typeof(ListBoxItemImage), new PropertyMetadata(0L));

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public bool IsLocal
        {
            get { return (bool)GetValue(IsLocalProperty); }
            set { SetValue(IsLocalProperty, value); }
        }

        public long TaskId
        {
            get { return (long)GetValue(TaskIdProperty); }
            set { SetValue(TaskIdProperty, value); }
        }
    }
}
