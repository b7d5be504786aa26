/*
 * Defines a CheckBox subclass that carries styling and image values for its template to read.
 * These are three groups of solid brushes for border, background and foreground, a corner radius,
 * outer and icon sizes, a title, and several image slots. A static constructor points the control
 * at its own default style key, so its look comes from a style registered for this type rather
 * than from CheckBox's. Every property is registered with one shared change callback that writes
 * the new value back as the current value. The class applies none of these values itself, and the
 * CLR wrappers only forward to GetValue and SetValue.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace QuickCastUI.Control
{
    /// <summary>
    /// Checked state, click handling and Content all come from CheckBox; this subclass adds only
    /// stored properties, so any per-state look is decided by the template that reads them.
    /// </summary>
    public class CheckBoxImage : CheckBox
    {
        /// <summary>
        /// Runs once for the type before first use; overriding DefaultStyleKey makes WPF look up an
        /// implicit style keyed by typeof(CheckBoxImage). Without it the control falls back to the
        /// stock CheckBox template, which references none of the properties added here.
        /// </summary>
        static CheckBoxImage()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CheckBoxImage), new FrameworkPropertyMetadata(typeof(CheckBoxImage)));
        }
        /// <summary>
        /// Change callback shared by every property registered in this class. WPF calls it only
        /// after the effective value has changed, and it writes that value back with
        /// SetCurrentValue, which sets the value without replacing its source, so a binding or
        /// style setter feeding the property stays attached.
        /// </summary>
        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Example: setting BorderWidth from 48.0 to 60.0 calls this with NewValue 60.0; the
            // write-back finds 60.0 already in effect, raises no second change and so does not
            // re-enter the callback.
            d.SetCurrentValue(e.Property, e.NewValue);
        }
        /// <summary>
        /// Brushes are typed SolidColorBrush rather than Brush, so only solid colors fit; assigning
        /// a gradient or image brush fails the registered type check and SetValue throws. The null
        /// default leaves a template binding to an unset brush with no brush.
        /// </summary>
        public static readonly DependencyProperty NormalBorderBrushProperty =
                DependencyProperty.Register("NormalBorderBrush", typeof(SolidColorBrush), typeof(CheckBoxImage), new PropertyMetadata(null, OnPropertyChanged));
        public static readonly DependencyProperty OverBorderBrushProperty =
                DependencyProperty.Register("OverBorderBrush", typeof(SolidColorBrush), typeof(CheckBoxImage), new PropertyMetadata(null, OnPropertyChanged));
        public static readonly DependencyProperty SelectedBorderBrushProperty =
                DependencyProperty.Register("SelectedBorderBrush", typeof(SolidColorBrush), typeof(CheckBoxImage), new PropertyMetadata(null, OnPropertyChanged));

        /// <summary>
        /// The background group repeats the Normal, Over, Selected pattern of the border group;
        /// this class never picks one of the three, so choosing per state is left to the template
        /// or style that reads them.
        /// </summary>
        public static readonly DependencyProperty NormalBackgroundProperty =
                DependencyProperty.Register("NormalBackground", typeof(SolidColorBrush), typeof(CheckBoxImage), new PropertyMetadata(null, OnPropertyChanged));

        public static readonly DependencyProperty OverBackgroundProperty =
                DependencyProperty.Register("OverBackground", typeof(SolidColorBrush), typeof(CheckBoxImage), new PropertyMetadata(null, OnPropertyChanged));

        public static readonly DependencyProperty SelectedBackgroundProperty =
                DependencyProperty.Register("SelectedBackground", typeof(SolidColorBrush), typeof(CheckBoxImage), new PropertyMetadata(null, OnPropertyChanged));

        /// <summary>
        /// These are separate from the inherited Foreground property: setting NormalForeground
        /// leaves Foreground unchanged unless the template applies one of these brushes.
        /// </summary>
        public static readonly DependencyProperty NormalForegroundProperty =
                DependencyProperty.Register("NormalForeground", typeof(SolidColorBrush), typeof(CheckBoxImage), new PropertyMetadata(null, OnPropertyChanged));

        public static readonly DependencyProperty OverForegroundProperty =
                DependencyProperty.Register("OverForeground", typeof(SolidColorBrush), typeof(CheckBoxImage), new PropertyMetadata(null, OnPropertyChanged));

        public static readonly DependencyProperty SelectedForegroundProperty =
                DependencyProperty.Register("SelectedForeground", typeof(SolidColorBrush), typeof(CheckBoxImage), new PropertyMetadata(null, OnPropertyChanged));

        /// <summary>
        /// new CornerRadius() has all four corners at 0, so corners stay square until a radius is
        /// set.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
                DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(CheckBoxImage), new PropertyMetadata(new CornerRadius(), OnPropertyChanged));

        /// <summary>
        /// The default has to be the double literal 48.0: WPF checks the metadata default against
        /// the registered type, and an int 48 would make Register throw while the type initializes.
        /// </summary>
        public static readonly DependencyProperty BorderWidthProperty =
                DependencyProperty.Register("BorderWidth", typeof(double), typeof(CheckBoxImage), new PropertyMetadata(48.0, OnPropertyChanged));

        /// <summary>
        /// The registration string, the field name and the wrapper all use the spelling
        /// BorderHeigth; XAML and bindings must use that spelling, and a rename has to change all
        /// three together.
        /// </summary>
        public static readonly DependencyProperty BorderHeigthProperty =
                DependencyProperty.Register("BorderHeigth", typeof(double), typeof(CheckBoxImage), new PropertyMetadata(48.0, OnPropertyChanged));

        /// <summary>
        /// A second pair of image slots, with its own width and height properties below, separate
        /// from NormalIcon and SelectedIcon; both default to null.
        /// </summary>
        public static readonly DependencyProperty NormalIconRProperty =
                DependencyProperty.Register("NormalIconR", typeof(ImageSource), typeof(CheckBoxImage), new PropertyMetadata(null, OnPropertyChanged));

        public static readonly DependencyProperty SelectedIconRProperty =
                DependencyProperty.Register("SelectedIconR", typeof(ImageSource), typeof(CheckBoxImage), new PropertyMetadata(null, OnPropertyChanged));

        /// <summary>
        /// Metadata given only a callback has no explicit default, so WPF uses default(double),
        /// 0.0, for this and the other icon sizes; unlike BorderWidth, an icon size stays 0 until
        /// it is set.
        /// </summary>
        public static readonly DependencyProperty IconRWidthProperty =
                DependencyProperty.Register("IconRWidth", typeof(double), typeof(CheckBoxImage), new PropertyMetadata(OnPropertyChanged));

        public static readonly DependencyProperty IconRHeigthProperty =
                DependencyProperty.Register("IconRHeigth", typeof(double), typeof(CheckBoxImage), new PropertyMetadata(OnPropertyChanged));

        public static readonly DependencyProperty NormalIconProperty =
                DependencyProperty.Register("NormalIcon", typeof(ImageSource), typeof(CheckBoxImage), new PropertyMetadata(null, OnPropertyChanged));

        public static readonly DependencyProperty SelectedIconProperty =
                DependencyProperty.Register("SelectedIcon", typeof(ImageSource), typeof(CheckBoxImage), new PropertyMetadata(null, OnPropertyChanged));


        public static readonly DependencyProperty IconWidthProperty =
                DependencyProperty.Register("IconWidth", typeof(double), typeof(CheckBoxImage), new PropertyMetadata(OnPropertyChanged));

        public static readonly DependencyProperty IconHeigthProperty =
                DependencyProperty.Register("IconHeigth", typeof(double), typeof(CheckBoxImage), new PropertyMetadata(OnPropertyChanged));

        /// <summary>
        /// Title is a string kept apart from the inherited Content; its callback-only metadata
        /// gives default(string), null.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
                DependencyProperty.Register("Title", typeof(string), typeof(CheckBoxImage), new PropertyMetadata(OnPropertyChanged));

        /// <summary>
        /// Six image slots, three Checked and three UnChecked, each defaulting to null; this class
        /// reads none of them, so any mapping from check state to image is made by whatever uses
        /// them.
        /// </summary>
        public static readonly DependencyProperty RadionCheckedDProperty =
                DependencyProperty.Register("RadionCheckedD", typeof(ImageSource), typeof(CheckBoxImage), new PropertyMetadata(null, OnPropertyChanged));

        public static readonly DependencyProperty RadionCheckedHProperty =
                DependencyProperty.Register("RadionCheckedH", typeof(ImageSource), typeof(CheckBoxImage), new PropertyMetadata(null, OnPropertyChanged));

        public static readonly DependencyProperty RadionCheckedSProperty =
                DependencyProperty.Register("RadionCheckedS", typeof(ImageSource), typeof(CheckBoxImage), new PropertyMetadata(null, OnPropertyChanged));

        public static readonly DependencyProperty RadionUnCheckedSProperty =
                DependencyProperty.Register("RadionUnCheckedS", typeof(ImageSource), typeof(CheckBoxImage), new PropertyMetadata(null, OnPropertyChanged));

        public static readonly DependencyProperty RadionUnCheckedHProperty =
                DependencyProperty.Register("RadionUnCheckedH", typeof(ImageSource), typeof(CheckBoxImage), new PropertyMetadata(null, OnPropertyChanged));

        public static readonly DependencyProperty RadionUnCheckedDProperty =
                DependencyProperty.Register("RadionUnCheckedD", typeof(ImageSource), typeof(CheckBoxImage), new PropertyMetadata(null, OnPropertyChanged));
        /// <summary>
        /// Each wrapper only calls GetValue or SetValue. The XAML loader and bindings call SetValue
        /// directly and skip the wrapper, so logic added to a setter would not run for them; such
        /// logic belongs in the change callback.
        /// </summary>
        public SolidColorBrush NormalBorderBrush
        {
            get
            {
                // An unset brush property returns null, and casting null to SolidColorBrush yields
                // null rather than throwing.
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
                // CornerRadius is a struct and the registered default is a boxed CornerRadius, so
                // this unboxing never meets null.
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
                // Unboxing to double works for every stored value because registration and
                // SetValue only admit doubles.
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

        public ImageSource NormalIconR
        {
            get
            {
                return (ImageSource)GetValue(NormalIconRProperty);
            }
            set
            {
                SetValue(NormalIconRProperty, value);
            }
        }

        public ImageSource SelectedIconR
        {
            get
            {
                return (ImageSource)GetValue(SelectedIconRProperty);
            }
            set
            {
                SetValue(SelectedIconRProperty, value);
            }
        }

        public double IconRWidth
        {
            get
            {
                return (double)GetValue(IconRWidthProperty);
            }
            set
            {
                SetValue(IconRWidthProperty, value);
            }
        }

        public double IconRHeigth
        {
            get
            {
                return (double)GetValue(IconRHeigthProperty);
            }
            set
            {
                SetValue(IconRHeigthProperty, value);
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

        public ImageSource RadionCheckedD
        {
            get
            {
                return (ImageSource)GetValue(RadionCheckedDProperty);
            }
            set
            {
                SetValue(RadionCheckedDProperty, value);
            }
        }

        public ImageSource RadionCheckedH
        {
            get
            {
                return (ImageSource)GetValue(RadionCheckedHProperty);
            }
            set
            {
                SetValue(RadionCheckedHProperty, value);
            }
        }

        public ImageSource RadionCheckedS
        {
            get
            {
                return (ImageSource)GetValue(RadionCheckedSProperty);
            }
            set
            {
                SetValue(RadionCheckedSProperty, value);
            }
        }

        public ImageSource RadionUnCheckedS
        {
            get
            {
                return (ImageSource)GetValue(RadionUnCheckedSProperty);
            }
            set
            {
                SetValue(RadionUnCheckedSProperty, value);
            }
        }

        public ImageSource RadionUnCheckedH
        {
            get
            {
                return (ImageSource)GetValue(RadionUnCheckedHProperty);
            }
            set
            {
                SetValue(RadionUnCheckedHProperty, value);
            }
        }

        public ImageSource RadionUnCheckedD
        {
            get
            {
                // Returns null until an image is assigned, since the registered default is null.
                return (ImageSource)GetValue(RadionUnCheckedDProperty);
            }
            set
            {
                SetValue(RadionUnCheckedDProperty, value);
            }
        }
    }
}
