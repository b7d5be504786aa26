/*
 * Image button whose look comes entirely from dependency properties: border, background and
 * foreground brushes for the Normal, Over and Selected variants, a normal and a selected icon,
 * icon and border sizes, a corner radius and a title. The class draws nothing itself. The static
 * constructor points WPF at a default style keyed to ButtonImage, so whatever style is registered
 * for this type decides how these values are used. Every property registers the same
 * OnPropertyChanged callback, which writes each new value back as the property's current value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ZenleZoScreen.Control
{
    /// <summary>
    /// Derives from Button, so Click, Command and the pressed and mouse-over state still come from
    /// the base class; this type only adds values for a template to bind to.
    /// </summary>
    public class ButtonImage : Button
    {
        static ButtonImage()
        {
            // Without this override WPF would resolve Button's default style for this control, and
            // none of the properties below would be read by any template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ButtonImage), new FrameworkPropertyMetadata(typeof(ButtonImage)));
        }

        /// <summary>
        /// The nine brush properties are typed SolidColorBrush, not Brush, so assigning a gradient
        /// or image brush fails WPF's type check. Each defaults to null, meaning no brush until a
        /// style or the caller supplies one.
        /// </summary>
        public static readonly DependencyProperty NormalBorderBrushProperty =
            DependencyProperty.Register("NormalBorderBrush", typeof(SolidColorBrush), typeof(ButtonImage)
                , new PropertyMetadata(null, OnPropertyChanged));

        public static readonly DependencyProperty OverBorderBrushProperty =
            DependencyProperty.Register("OverBorderBrush", typeof(SolidColorBrush), typeof(ButtonImage)
                ,new PropertyMetadata(null,OnPropertyChanged));

        public static readonly DependencyProperty SelectedBorderBrushProperty =
            DependencyProperty.Register("SelectedBorderBrush", typeof(SolidColorBrush), typeof(ButtonImage)
                , new PropertyMetadata(null, OnPropertyChanged));

        public static readonly DependencyProperty NormalBackgroundProperty =
            DependencyProperty.Register("NormalBackground", typeof(SolidColorBrush), typeof(ButtonImage)
                , new PropertyMetadata(null,OnPropertyChanged));

        public static readonly DependencyProperty OverBackgroundProperty =
            DependencyProperty.Register("OverBackground", typeof(SolidColorBrush), typeof(ButtonImage)
                ,new PropertyMetadata(null,OnPropertyChanged));

        public static readonly DependencyProperty SelectedBackgroundProperty =
            DependencyProperty.Register("SelectedBackground", typeof(SolidColorBrush), typeof(ButtonImage)
                , new PropertyMetadata(null, OnPropertyChanged));

        public static readonly DependencyProperty NormalForegroundProperty =
            DependencyProperty.Register("NormalForeground", typeof(SolidColorBrush), typeof(ButtonImage)
                ,new PropertyMetadata(null,OnPropertyChanged));

        public static readonly DependencyProperty OverForegroundProperty =
            DependencyProperty.Register("OverForeground", typeof(SolidColorBrush), typeof(ButtonImage)
                ,new PropertyMetadata(null,OnPropertyChanged));
        public static readonly DependencyProperty SelectedForegroundProperty =
            DependencyProperty.Register("SelectedForeground", typeof(SolidColorBrush), typeof(ButtonImage)
                ,new PropertyMetadata(null,OnPropertyChanged));


        /// <summary>
        /// The default is a CornerRadius with all four corners at zero, so corners are square
        /// unless set.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(ButtonImage)
                ,new PropertyMetadata(default(CornerRadius), OnPropertyChanged));

        /// <summary>
        /// Unlike the icon size properties, the border size starts at 48 rather than the double
        /// default of 0.
        /// </summary>
        public static readonly DependencyProperty BorderWidthProperty =
            DependencyProperty.Register("BorderWidth", typeof(double), typeof(ButtonImage)
                ,new PropertyMetadata(48d, OnPropertyChanged));

        /// <summary>
        /// Registered under the name "BorderHeigth" exactly; XAML setters and bindings must use
        /// that spelling.
        /// </summary>
        public static readonly DependencyProperty BorderHeigthProperty =
            DependencyProperty.Register("BorderHeigth", typeof(double), typeof(ButtonImage)
                ,new PropertyMetadata(48d, OnPropertyChanged));

        /// <summary>
        /// Both icons default to null. Which icon is shown in which state is left to the template.
        /// </summary>
        public static readonly DependencyProperty NormalIconProperty = 
            DependencyProperty.Register("NormalIcon", typeof(ImageSource), typeof(ButtonImage)
                ,new PropertyMetadata(null, OnPropertyChanged));

        public static readonly DependencyProperty SelectedIconProperty = 
            DependencyProperty.Register("SelectedIcon", typeof(ImageSource), typeof(ButtonImage)
                ,new PropertyMetadata(null, OnPropertyChanged));

        /// <summary>
        /// Only a callback is given, so the default value is the type default, 0.0. The template
        /// receives a zero size unless IconWidth is set.
        /// </summary>
        public static readonly DependencyProperty IconWidthProperty = 
            DependencyProperty.Register("IconWidth", typeof(double), typeof(ButtonImage)
                ,new PropertyMetadata(OnPropertyChanged));

        /// <summary>
        /// Same rule as IconWidth: defaults to 0.0, and the XAML name is "IconHeigth".
        /// </summary>
        public static readonly DependencyProperty IconHeigthProperty = 
            DependencyProperty.Register("IconHeigth", typeof(double), typeof(ButtonImage)
                ,new PropertyMetadata(OnPropertyChanged));

 
        /// <summary>
        /// All properties share this handler. It writes the new value back into the property that
        /// just changed, as its current value, so a binding, style or trigger stays in place.
        /// </summary>
        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The value written is the one already in effect, so WPF sees no further change and
            // the callback does not run again in a loop.
            d.SetCurrentValue(e.Property, e.NewValue);
        }

        #region 属性
        /// <summary>
        /// 非选中状态下的边框颜色，或者画笔
        /// </summary>
        public SolidColorBrush NormalBorderBrush
        {
            // XAML, styles and bindings set values through the registered property, not through
            // these wrappers. Any logic added to a getter or setter would be skipped for them, so
            // each wrapper only forwards to GetValue or SetValue.
            get { return (SolidColorBrush)GetValue(NormalBorderBrushProperty); }
            set { SetValue(NormalBorderBrushProperty, value); }
        }

        /// <summary>
        /// 选中状态下的边框颜色，或者画笔
        /// </summary>
        public SolidColorBrush OverBorderBrush
        {
            get { return (SolidColorBrush)GetValue(OverBorderBrushProperty); }
            set { SetValue(OverBorderBrushProperty, value); }
        }

        /// <summary>
        /// 选择状态下的边框颜色，或者画笔
        /// </summary>
        public SolidColorBrush SelectedBorderBrush
        {
            get { return (SolidColorBrush)GetValue(SelectedBorderBrushProperty); }
            set { SetValue(SelectedBorderBrushProperty, value); }
        }

        /// <summary>
        /// 非选中状态下背景
        /// </summary>
        public SolidColorBrush NormalBackground
        {
            get { return (SolidColorBrush)GetValue(NormalBackgroundProperty); }
            set { SetValue(NormalBackgroundProperty, value); }
        }

        /// <summary>
        /// 选中状态下背景
        /// </summary>
        public SolidColorBrush OverBackground
        {
            get { return (SolidColorBrush)GetValue(OverBackgroundProperty); }
            set { SetValue(OverBackgroundProperty, value); }
        }

        /// <summary>
        /// 选择状态下背景
        /// </summary>
        public SolidColorBrush SelectedBackground
        {
            get { return (SolidColorBrush)GetValue(SelectedBackgroundProperty); }
            set { SetValue(SelectedBackgroundProperty, value); }
        }

        /// <summary>
        /// 非选中状态下的前景色
        /// </summary>
        public SolidColorBrush NormalForeground
        {
            get { return (SolidColorBrush)GetValue(NormalForegroundProperty); }
            set { SetValue(NormalForegroundProperty, value); }
        }

        /// <summary>
        /// 选中状态下的前景色
        /// </summary>
        public SolidColorBrush OverForeground
        {
            get { return (SolidColorBrush)GetValue(OverForegroundProperty); }
            set { SetValue(OverForegroundProperty, value); }
        }

        /// <summary>
        /// 选择状态下的前景色
        /// </summary>
        public SolidColorBrush SelectedForeground
        {
            get { return (SolidColorBrush)GetValue(SelectedForegroundProperty); }
            set { SetValue(SelectedForegroundProperty, value); }
        }

        /// <summary>
        /// 圆角
        /// </summary>
        public CornerRadius CornerRadius
        {
            set { SetValue(CornerRadiusProperty, value); }
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
        }

        /// <summary>
        /// Forwards to BorderWidthProperty; the default is 48 until a style or caller overrides it.
        /// </summary>
        public double BorderWidth
        {
            get { return (double)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }

        public double BorderHeigth
        {
            get { return (double)GetValue(BorderHeigthProperty); }
            set { SetValue(BorderHeigthProperty, value); }
        }

        /// <summary>
        /// 未选中状态下的图片
        /// </summary>
        public ImageSource NormalIcon
        {
            get { return (ImageSource)GetValue(NormalIconProperty); }
            set { SetValue(NormalIconProperty, value); }
        }

        /// <summary>
        /// 选中状态下的图片
        /// </summary>
        public ImageSource SelectedIcon
        {
            get { return (ImageSource)GetValue(SelectedIconProperty); }
            set { SetValue(SelectedIconProperty, value); }
        }

        /// <summary>
        /// 图标宽度
        /// </summary>
        public double IconWidth
        {
            get { return (double)GetValue(IconWidthProperty); }
            set { SetValue(IconWidthProperty, value); }
        }

        /// <summary>
        /// 图标的高度
        /// </summary>
        public double IconHeigth
        {
            get { return (double)GetValue(IconHeigthProperty); }
            set { SetValue(IconHeigthProperty, value); }
        }

        /// <summary>
        /// Title has no default besides null. It is declared after its wrapper, which works because
        /// static fields are initialised before any instance can call GetValue.
        /// </summary>
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// Uses the shared callback like the other properties, so a title set from a binding is
        /// kept as the current value in the same way.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(ButtonImage), new PropertyMetadata(OnPropertyChanged));
        #endregion
    }
}
