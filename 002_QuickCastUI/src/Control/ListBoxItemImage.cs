/*
 * Defines a ListBoxItem subclass that stores brushes, a corner radius, sizes, one icon pair and a
 * title for its template. It also holds per-item values: a record-indicator visibility, a local
 * flag, a task id, a hardware id and a device object. All dependency properties share a change
 * callback that writes each new value back as the current value, and the wrappers only forward to
 * GetValue and SetValue. Device is an ordinary auto-property outside the dependency property
 * system. No default style key is overridden, so the item keeps ListBoxItem's default style unless
 * a style is set on it.
 */
using QuickCastUI.Models;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace QuickCastUI.Control
{
    /// <summary>
    /// A stock ListBox uses a ListBoxItemImage placed in its Items as that item's own container;
    /// for plain data items it generates ListBoxItem containers, which lack these properties.
    /// </summary>
    public class ListBoxItemImage : ListBoxItem
    {
        /// <summary>
        /// Runs only after a real change and writes the value back with SetCurrentValue, which
        /// keeps any binding on the property in place.
        /// </summary>
        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Example: TaskId going from 0 to 42 triggers one call with NewValue 42; the
            // write-back finds 42 already in effect and raises no further change.
            d.SetCurrentValue(e.Property, e.NewValue);
        }
        /// <summary>
        /// Border, background and foreground brushes are typed SolidColorBrush with null defaults,
        /// so only solid colors can be assigned and SetValue rejects a gradient brush.
        /// </summary>
        public static readonly DependencyProperty NormalBorderBrushProperty =
                DependencyProperty.Register("NormalBorderBrush", typeof(SolidColorBrush), typeof(ListBoxItemImage), new PropertyMetadata(null, OnPropertyChanged));
        public static readonly DependencyProperty OverBorderBrushProperty =
                DependencyProperty.Register("OverBorderBrush", typeof(SolidColorBrush), typeof(ListBoxItemImage), new PropertyMetadata(null, OnPropertyChanged));
        public static readonly DependencyProperty SelectedBorderBrushProperty =
                DependencyProperty.Register("SelectedBorderBrush", typeof(SolidColorBrush), typeof(ListBoxItemImage), new PropertyMetadata(null, OnPropertyChanged));

        public static readonly DependencyProperty NormalBackgroundProperty =
                DependencyProperty.Register("NormalBackground", typeof(SolidColorBrush), typeof(ListBoxItemImage), new PropertyMetadata(null, OnPropertyChanged));

        public static readonly DependencyProperty OverBackgroundProperty =
                DependencyProperty.Register("OverBackground", typeof(SolidColorBrush), typeof(ListBoxItemImage), new PropertyMetadata(null, OnPropertyChanged));

        public static readonly DependencyProperty SelectedBackgroundProperty =
                DependencyProperty.Register("SelectedBackground", typeof(SolidColorBrush), typeof(ListBoxItemImage), new PropertyMetadata(null, OnPropertyChanged));

        public static readonly DependencyProperty NormalForegroundProperty =
                DependencyProperty.Register("NormalForeground", typeof(SolidColorBrush), typeof(ListBoxItemImage), new PropertyMetadata(null, OnPropertyChanged));

        public static readonly DependencyProperty OverForegroundProperty =
                DependencyProperty.Register("OverForeground", typeof(SolidColorBrush), typeof(ListBoxItemImage), new PropertyMetadata(null, OnPropertyChanged));

        public static readonly DependencyProperty SelectedForegroundProperty =
                DependencyProperty.Register("SelectedForeground", typeof(SolidColorBrush), typeof(ListBoxItemImage), new PropertyMetadata(null, OnPropertyChanged));

        /// <summary>
        /// Zero on all four corners until set.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
                DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(ListBoxItemImage), new PropertyMetadata(new CornerRadius(), OnPropertyChanged));

        /// <summary>
        /// The default must be the double 48.0; WPF rejects a default whose type differs from the
        /// registered type, and an int would throw during type initialization.
        /// </summary>
        public static readonly DependencyProperty BorderWidthProperty =
                DependencyProperty.Register("BorderWidth", typeof(double), typeof(ListBoxItemImage), new PropertyMetadata(48.0, OnPropertyChanged));

        public static readonly DependencyProperty BorderHeigthProperty =
                DependencyProperty.Register("BorderHeigth", typeof(double), typeof(ListBoxItemImage), new PropertyMetadata(48.0, OnPropertyChanged));

        public static readonly DependencyProperty NormalIconProperty =
                DependencyProperty.Register("NormalIcon", typeof(ImageSource), typeof(ListBoxItemImage), new PropertyMetadata(null, OnPropertyChanged));

        public static readonly DependencyProperty SelectedIconProperty =
                DependencyProperty.Register("SelectedIcon", typeof(ImageSource), typeof(ListBoxItemImage), new PropertyMetadata(null, OnPropertyChanged));

        /// <summary>
        /// Icon size and Title use callback-only metadata, so their defaults are default(double),
        /// 0.0, and null.
        /// </summary>
        public static readonly DependencyProperty IconWidthProperty =
                DependencyProperty.Register("IconWidth", typeof(double), typeof(ListBoxItemImage), new PropertyMetadata(OnPropertyChanged));

        public static readonly DependencyProperty IconHeigthProperty =
                DependencyProperty.Register("IconHeigth", typeof(double), typeof(ListBoxItemImage), new PropertyMetadata(OnPropertyChanged));

        public static readonly DependencyProperty TitleProperty =
                DependencyProperty.Register("Title", typeof(string), typeof(ListBoxItemImage), new PropertyMetadata(OnPropertyChanged));

        /// <summary>
        /// Default Hidden, not Collapsed: a Hidden element still takes its layout space, so
        /// switching it to Visible does not move neighboring elements.
        /// </summary>
        public static readonly DependencyProperty ShowRecordVisibilityProperty =
                DependencyProperty.Register("ShowRecordVisibility", typeof(Visibility), typeof(ListBoxItemImage), new PropertyMetadata(Visibility.Hidden, OnPropertyChanged));

        /// <summary>
        /// A plain flag defaulting to false; nothing in this class reads it.
        /// </summary>
        public static readonly DependencyProperty IsLocalProperty =
                DependencyProperty.Register("IsLocal", typeof(bool), typeof(ListBoxItemImage), new PropertyMetadata(false, OnPropertyChanged));

        /// <summary>
        /// TaskId is registered as long, so an unset item reports 0, and any value passed to
        /// SetValue must be a boxed long; an int boxed as object is rejected even though the
        /// wrapper accepts ints through implicit conversion.
        /// </summary>
        public static readonly DependencyProperty TaskIdProperty =
                DependencyProperty.Register("TaskId", typeof(long), typeof(ListBoxItemImage), new PropertyMetadata(OnPropertyChanged));


        /// <summary>
        /// Defaults to null, so code comparing hardware ids must allow for items whose id was never
        /// set.
        /// </summary>
        public static readonly DependencyProperty HardwareIdProperty =
                DependencyProperty.Register("HardwareId", typeof(string), typeof(ListBoxItemImage), new PropertyMetadata(OnPropertyChanged));


        /// <summary>
        /// Wrappers only forward; the XAML loader and bindings call SetValue directly, so a setter
        /// body is not a dependable place for extra logic.
        /// </summary>
        public SolidColorBrush NormalBorderBrush
        {
            get
            {
                return (SolidColorBrush)GetValue(NormalBorderBrushProperty);
            }
            set
            {
                SetValue(NormalBorderBrushProperty, value);
            }
        }

        public SolidColorBrush OverBorderBrush
        {
            get
            {
                return (SolidColorBrush)GetValue(OverBorderBrushProperty);
            }
            set
            {
                SetValue(OverBorderBrushProperty, value);
            }
        }
        public SolidColorBrush SelectedBorderBrush
        {
            get
            {
                return (SolidColorBrush)GetValue(SelectedBorderBrushProperty);
            }
            set
            {
                SetValue(SelectedBorderBrushProperty, value);
            }
        }

        public SolidColorBrush NormalBackground
        {
            get
            {
                return (SolidColorBrush)GetValue(NormalBackgroundProperty);
            }
            set
            {
                SetValue(NormalBackgroundProperty, value);
            }
        }

        /// <summary>
        /// 背景颜色
        /// </summary>
        public SolidColorBrush OverBackground
        {
            get
            {
                return (SolidColorBrush)GetValue(OverBackgroundProperty);
            }
            set
            {
                SetValue(OverBackgroundProperty, value);
            }
        }

        public SolidColorBrush SelectedBackground
        {
            get
            {
                return (SolidColorBrush)GetValue(SelectedBackgroundProperty);
            }
            set
            {
                SetValue(SelectedBackgroundProperty, value);
            }
        }
        /// <summary>
        /// 前景颜色
        /// </summary>
        public SolidColorBrush NormalForeground
        {
            get
            {
                return (SolidColorBrush)GetValue(NormalForegroundProperty);
            }
            set
            {
                SetValue(NormalForegroundProperty, value);
            }
        }

        public SolidColorBrush OverForeground
        {
            get
            {
                return (SolidColorBrush)GetValue(OverForegroundProperty);
            }
            set
            {
                SetValue(OverForegroundProperty, value);
            }
        }

        public SolidColorBrush SelectedForeground
        {
            get
            {
                return (SolidColorBrush)GetValue(SelectedForegroundProperty);
            }
            set
            {
                SetValue(SelectedForegroundProperty, value);
            }
        }

        /// <summary>
        /// 边框弧度
        /// </summary>
        public CornerRadius CornerRadius
        {
            get
            {
                return (CornerRadius)GetValue(CornerRadiusProperty);
            }
            set
            {
                SetValue(CornerRadiusProperty, value);
            }
        }

        public double BorderWidth
        {
            get
            {
                return (double)GetValue(BorderWidthProperty);
            }
            set
            {
                SetValue(BorderWidthProperty, value);
            }
        }

        public double BorderHeigth
        {
            get
            {
                return (double)GetValue(BorderHeigthProperty);
            }
            set
            {
                SetValue(BorderHeigthProperty, value);
            }
        }

        public ImageSource NormalIcon
        {
            get
            {
                return (ImageSource)GetValue(NormalIconProperty);
            }
            set
            {
                SetValue(NormalIconProperty, value);
            }
        }

        public ImageSource SelectedIcon
        {
            get
            {
                return (ImageSource)GetValue(SelectedIconProperty);
            }
            set
            {
                SetValue(SelectedIconProperty, value);
            }
        }

        public double IconWidth
        {
            get
            {
                return (double)GetValue(IconWidthProperty);
            }
            set
            {
                SetValue(IconWidthProperty, value);
            }
        }

        public double IconHeigth
        {
            get
            {
                return (double)GetValue(IconHeigthProperty);
            }
            set
            {
                SetValue(IconHeigthProperty, value);
            }
        }

        public string Title
        {
            get
            {
                return (string)GetValue(TitleProperty);
            }
            set
            {
                SetValue(TitleProperty, value);

            }
        }

        /// <summary>
        /// Visibility is an enum, so the cast never sees null; an unset item returns the Hidden
        /// default.
        /// </summary>
        public Visibility ShowRecordVisibility
        {
            get
            {
                return (Visibility)GetValue(ShowRecordVisibilityProperty);
            }
            set
            {
                SetValue(ShowRecordVisibilityProperty, value);
            }
        }

        public bool IsLocal
        {
            get
            {
                return (bool)GetValue(IsLocalProperty);
            }
            set
            {
                SetValue(IsLocalProperty, value);
            }
        }

        public long TaskId
        {
            get
            {
                // Unboxing to long works for every stored value because SetValue only admits long;
                // an unset item yields 0.
                return (long)GetValue(TaskIdProperty);
            }
            set
            {
                SetValue(TaskIdProperty, value);

            }
        }

        public string HardwareId
        {
            get
            {
                return (string)GetValue(HardwareIdProperty);
            }
            set
            {
                SetValue(HardwareIdProperty, value);
            }
        }
        /// <summary>
        /// Device is a plain auto-property, not a dependency property: it cannot be a binding
        /// target, raises no change notice and never reaches the shared callback.
        /// </summary>
        public PhysicalDeviceModel Device { get; set; }
    }
}
