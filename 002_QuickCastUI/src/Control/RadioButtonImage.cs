/*
 * Extends the WPF RadioButton with dependency properties that a control template can bind to.
 * These cover border, background and foreground brushes for a normal, pointer-over and selected
 * look, a corner radius, border and icon sizes, several icons, a title and an arrow flag. The
 * static constructor redirects default-style lookup to this type, so its appearance comes from a
 * style keyed on RadioButtonImage in the theme resources rather than from the stock radio button.
 * The class holds no state beyond these properties and reacts to none of them; choosing which
 * brush or icon applies in which state is left to the template.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Brush = System.Windows.Media.Brush;
using Color = System.Windows.Media.Color;
using ImageSource = System.Windows.Media.ImageSource;
using SolidColorBrush = System.Windows.Media.SolidColorBrush;

namespace QuickCastUI.Control
{
    public class RadioButtonImage : RadioButton
    {
        /// <summary>
        /// A static constructor runs once, before the first instance is created or a static member
        /// is used, so the style key is in place before any RadioButtonImage exists.
        /// </summary>
        static RadioButtonImage()
        {
            // Without this override the control would keep RadioButton's style key and draw with
            // the standard radio button template, so none of the properties below would ever be
            // shown.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RadioButtonImage), new FrameworkPropertyMetadata(typeof(RadioButtonImage)));
        }
        /// <summary>
        /// Shared change callback for almost every property below. It writes the new value back
        /// onto the same property as its current value, which leaves a binding, style or trigger
        /// in place, so it adds no behaviour of its own; state-specific logic has to live in the
        /// template triggers.
        /// </summary>
        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Because the callback receives e.Property, one method serves every property that
            // registers it, whichever brush, size or icon changed.
            d.SetCurrentValue(e.Property, e.NewValue);
        }
        /// <summary>
        /// 正常时的边框颜色
        /// </summary>
        public static readonly DependencyProperty NormalBorderBrushProperty =
            DependencyProperty.Register("NormalBorderBrush", typeof(SolidColorBrush), typeof(RadioButtonImage), new PropertyMetadata(null, new PropertyChangedCallback(OnPropertyChanged)));
        /// <summary>
        /// Like every wrapper in this class it only forwards to GetValue and SetValue; XAML parsing
        /// and bindings go straight to the registered property and skip the wrapper, so any check
        /// or side effect added here would not run for them.
        /// </summary>
        public SolidColorBrush NormalBorderBrush
        {
            get { return (SolidColorBrush)GetValue(NormalBorderBrushProperty); }
            set { SetValue(NormalBorderBrushProperty, value); }
        }
        /// <summary>
        /// 鼠标指针在上方时的边框颜色
        /// </summary>
        public static readonly DependencyProperty OverBorderBrushProperty =
            DependencyProperty.Register("OverBorderBrush", typeof(SolidColorBrush), typeof(RadioButtonImage), new PropertyMetadata(null, new PropertyChangedCallback(OnPropertyChanged)));
        /// <summary>
        /// Defaults to null like every brush property here; while unset, anything bound to it
        /// paints nothing, and no code falls back to NormalBorderBrush.
        /// </summary>
        public SolidColorBrush OverBorderBrush
        {
            get { return (SolidColorBrush)GetValue(OverBorderBrushProperty); }
            set { SetValue(OverBorderBrushProperty, value); }
        }
        /// <summary>
        /// 选中时的边框颜色
        /// </summary>
        public static readonly DependencyProperty SelectedBorderBrushProperty =
            DependencyProperty.Register("SelectedBorderBrush", typeof(SolidColorBrush), typeof(RadioButtonImage), new PropertyMetadata(null, new PropertyChangedCallback(OnPropertyChanged)));
        /// <summary>
        /// The property type is SolidColorBrush, not Brush, so assigning a gradient or image brush
        /// fails the property's type check with an exception instead of rendering.
        /// </summary>
        public SolidColorBrush SelectedBorderBrush
        {
            get { return (SolidColorBrush)GetValue(SelectedBorderBrushProperty); }
            set { SetValue(SelectedBorderBrushProperty, value); }
        }
        /// <summary>
        /// 正常时的背景颜色
        /// </summary>
        public static readonly DependencyProperty NormalBackgroundProperty =
            DependencyProperty.Register("NormalBackground", typeof(SolidColorBrush), typeof(RadioButtonImage), new PropertyMetadata(null, new PropertyChangedCallback(OnPropertyChanged)));
        /// <summary>
        /// Separate from the inherited Background property; setting Background on the control does
        /// not fill this one, and setting this one does not change Background.
        /// </summary>
        public SolidColorBrush NormalBackground
        {
            get { return (SolidColorBrush)GetValue(NormalBackgroundProperty); }
            set { SetValue(NormalBackgroundProperty, value); }
        }
        /// <summary>
        /// 鼠标指针在上方时的背景颜色
        /// </summary>
        public static readonly DependencyProperty OverBackgroundProperty =
            DependencyProperty.Register("OverBackground", typeof(SolidColorBrush), typeof(RadioButtonImage), new PropertyMetadata(null, new PropertyChangedCallback(OnPropertyChanged)));
        public SolidColorBrush OverBackground
        {
            get { return (SolidColorBrush)GetValue(OverBackgroundProperty); }
            set { SetValue(OverBackgroundProperty, value); }
        }
        /// <summary>
        /// 选中时的背景颜色
        /// </summary>
        public static readonly DependencyProperty SelectedBackgroundProperty =
            DependencyProperty.Register("SelectedBackground", typeof(SolidColorBrush), typeof(RadioButtonImage), new PropertyMetadata(null, new PropertyChangedCallback(OnPropertyChanged)));
        /// <summary>
        /// Each visual aspect comes as a Normal, Over and Selected trio with the same type and a
        /// null default, so adding another state means registering one more property for each of
        /// border, background and foreground.
        /// </summary>
        public SolidColorBrush SelectedBackground
        {
            get { return (SolidColorBrush)GetValue(SelectedBackgroundProperty); }
            set { SetValue(SelectedBackgroundProperty, value); }
        }
        /// <summary>
        /// 正常时的前景颜色
        /// </summary>
        public static readonly DependencyProperty NormalForegroundProperty =
            DependencyProperty.Register("NormalForeground", typeof(SolidColorBrush), typeof(RadioButtonImage), new PropertyMetadata(null, new PropertyChangedCallback(OnPropertyChanged)));
        /// <summary>
        /// Distinct from the inherited Foreground, which flows down the element tree; this property
        /// is registered without inheritance, so child elements only see it where the template
        /// passes it on.
        /// </summary>
        public SolidColorBrush NormalForeground
        {
            get { return (SolidColorBrush)GetValue(NormalForegroundProperty); }
            set { SetValue(NormalForegroundProperty, value); }
        }
        /// <summary>
        /// 鼠标指针在上方时的前景颜色
        /// </summary>
        public static readonly DependencyProperty OverForegroundProperty =
            DependencyProperty.Register("OverForeground", typeof(SolidColorBrush), typeof(RadioButtonImage), new PropertyMetadata(null, new PropertyChangedCallback(OnPropertyChanged)));
        public SolidColorBrush OverForeground
        {
            get { return (SolidColorBrush)GetValue(OverForegroundProperty); }
            set { SetValue(OverForegroundProperty, value); }
        }
        /// <summary>
        /// 选中时的前景颜色
        /// </summary>
        public static readonly DependencyProperty SelectedForegroundProperty =
            DependencyProperty.Register("SelectedForeground", typeof(SolidColorBrush), typeof(RadioButtonImage), new PropertyMetadata(null, new PropertyChangedCallback(OnPropertyChanged)));
        public SolidColorBrush SelectedForeground
        {
            get { return (SolidColorBrush)GetValue(SelectedForegroundProperty); }
            set { SetValue(SelectedForegroundProperty, value); }
        }
        /// <summary>
        /// 圆角矩形效果
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(RadioButtonImage), new PropertyMetadata(new CornerRadius(), new PropertyChangedCallback(OnPropertyChanged)));
        /// <summary>
        /// The default new CornerRadius() has all four radii at 0, giving square corners until a
        /// value is set.
        /// </summary>
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }
        /// <summary>
        /// 边框宽度度
        /// </summary>
        public static readonly DependencyProperty BorderWidthProperty =
            DependencyProperty.Register("BorderWidth", typeof(double), typeof(RadioButtonImage), new PropertyMetadata(48d, new PropertyChangedCallback(OnPropertyChanged)));
        /// <summary>
        /// Defaults to 48 device-independent pixels, as does BorderHeigth, so an instance with no
        /// size set still has a 48 by 48 box to bind to.
        /// </summary>
        public double BorderWidth
        {
            get { return (double)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }
        /// <summary>
        /// 边框高度
        /// </summary>
        public static readonly DependencyProperty BorderHeigthProperty =
            DependencyProperty.Register("BorderHeigth", typeof(double), typeof(RadioButtonImage), new PropertyMetadata(48d, new PropertyChangedCallback(OnPropertyChanged)));
        /// <summary>
        /// The registered name is BorderHeigth, and bindings resolve properties by that exact
        /// string, so the wrapper and the registration must keep the same spelling.
        /// </summary>
        public double BorderHeigth
        {
            get { return (double)GetValue(BorderHeigthProperty); }
            set { SetValue(BorderHeigthProperty, value); }
        }

        /// <summary>
        /// 正常状态下图标
        /// </summary>
        public static readonly DependencyProperty NormalIconProperty =
            DependencyProperty.Register("NormalIcon", typeof(ImageSource), typeof(RadioButtonImage), new PropertyMetadata(null, new PropertyChangedCallback(OnPropertyChanged)));
        /// <summary>
        /// Null by default, as are all the icons here; no code falls back from SelectedIcon to
        /// NormalIcon or the other way round.
        /// </summary>
        public ImageSource NormalIcon
        {
            get { return (ImageSource)GetValue(NormalIconProperty); }
            set { SetValue(NormalIconProperty, value); }
        }
        /// <summary>
        /// 选择状态的图标
        /// </summary>
        public static readonly DependencyProperty SelectedIconProperty =
            DependencyProperty.Register("SelectedIcon", typeof(ImageSource), typeof(RadioButtonImage), new PropertyMetadata(null, new PropertyChangedCallback(OnPropertyChanged)));
        public ImageSource SelectedIcon
        {
            get { return (ImageSource)GetValue(SelectedIconProperty); }
            set { SetValue(SelectedIconProperty, value); }
        }
        /// <summary>
        /// 图标宽度
        /// </summary>
        public static readonly DependencyProperty IconWidthProperty =
            DependencyProperty.Register("IconWidth", typeof(double), typeof(RadioButtonImage), new PropertyMetadata(new PropertyChangedCallback(OnPropertyChanged)));
        /// <summary>
        /// Registered with only a callback, so its default is the double default of 0 rather than
        /// the 48 used by BorderWidth; IconHeigth below behaves the same way.
        /// </summary>
        public double IconWidth
        {
            get { return (double)GetValue(IconWidthProperty); }
            set { SetValue(IconWidthProperty, value); }
        }
        /// <summary>
        /// 图标高度
        /// </summary>
        public static readonly DependencyProperty IconHeigthProperty =
            DependencyProperty.Register("IconHeigth", typeof(double), typeof(RadioButtonImage), new PropertyMetadata(new PropertyChangedCallback(OnPropertyChanged)));
        public double IconHeigth
        {
            get { return (double)GetValue(IconHeigthProperty); }
            set { SetValue(IconHeigthProperty, value); }
        }
        /// <summary>
        /// 文字标题
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(RadioButtonImage), new PropertyMetadata(new PropertyChangedCallback(OnPropertyChanged)));
        /// <summary>
        /// Also callback-only metadata, so Title starts as null rather than an empty string; it is
        /// independent of the Content property inherited from RadioButton.
        /// </summary>
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// 选择正常状态下图标D
        /// </summary>
        public static readonly DependencyProperty RadionCheckedDProperty =
            DependencyProperty.Register("RadionCheckedD", typeof(ImageSource), typeof(RadioButtonImage), new PropertyMetadata(null, new PropertyChangedCallback(OnPropertyChanged)));
        /// <summary>
        /// Six ImageSource slots follow, checked and unchecked each with D, H and S variants, all
        /// defaulting to null; nothing in this class selects among them.
        /// </summary>
        public ImageSource RadionCheckedD
        {
            get { return (ImageSource)GetValue(RadionCheckedDProperty); }
            set { SetValue(RadionCheckedDProperty, value); }
        }
        /// <summary>
        /// 选择状态下图标H
        /// </summary>
        public static readonly DependencyProperty RadionCheckedHProperty =
            DependencyProperty.Register("RadionCheckedH", typeof(ImageSource), typeof(RadioButtonImage), new PropertyMetadata(null, new PropertyChangedCallback(OnPropertyChanged)));
        public ImageSource RadionCheckedH
        {
            get { return (ImageSource)GetValue(RadionCheckedHProperty); }
            set { SetValue(RadionCheckedHProperty, value); }
        }
        /// <summary>
        /// 选择选中状态下图标S
        /// </summary>
        public static readonly DependencyProperty RadionCheckedSProperty =
            DependencyProperty.Register("RadionCheckedS", typeof(ImageSource), typeof(RadioButtonImage), new PropertyMetadata(null, new PropertyChangedCallback(OnPropertyChanged)));
        public ImageSource RadionCheckedS
        {
            get { return (ImageSource)GetValue(RadionCheckedSProperty); }
            set { SetValue(RadionCheckedSProperty, value); }
        }
        /// <summary>
        /// 非选择选中状态下图标S
        /// </summary>
        public static readonly DependencyProperty RadionUnCheckedSProperty =
            DependencyProperty.Register("RadionUnCheckedS", typeof(ImageSource), typeof(RadioButtonImage), new PropertyMetadata(null, new PropertyChangedCallback(OnPropertyChanged)));
        public ImageSource RadionUnCheckedS
        {
            get { return (ImageSource)GetValue(RadionUnCheckedSProperty); }
            set { SetValue(RadionUnCheckedSProperty, value); }
        }
        /// <summary>
        /// 非选择状态下图标H
        /// </summary>
        public static readonly DependencyProperty RadionUnCheckedHProperty =
            DependencyProperty.Register("RadionUnCheckedH", typeof(ImageSource), typeof(RadioButtonImage), new PropertyMetadata(null, new PropertyChangedCallback(OnPropertyChanged)));
        public ImageSource RadionUnCheckedH
        {
            get { return (ImageSource)GetValue(RadionUnCheckedHProperty); }
            set { SetValue(RadionUnCheckedHProperty, value); }
        }
        /// <summary>
        /// 非选择正常状态下图标D
        /// </summary>
        public static readonly DependencyProperty RadionUnCheckedDProperty =
            DependencyProperty.Register("RadionUnCheckedD", typeof(ImageSource), typeof(RadioButtonImage), new PropertyMetadata(null, new PropertyChangedCallback(OnPropertyChanged)));
        public ImageSource RadionUnCheckedD
        {
            get { return (ImageSource)GetValue(RadionUnCheckedDProperty); }
            set { SetValue(RadionUnCheckedDProperty, value); }
        }

        /// <summary>
        /// 是否显示箭头
        /// </summary>
        public static readonly DependencyProperty ShowArrowProperty = DependencyProperty.Register("ShowArrow", typeof(bool), typeof(RadioButtonImage), new PropertyMetadata(true));
        /// <summary>
        /// Registered without the shared change callback and with a default of true, so an instance
        /// where it is never set reports true.
        /// </summary>
        public bool ShowArrow
        {
            get { return (bool)GetValue(ShowArrowProperty); }
            set { SetValue(ShowArrowProperty, value); }
        }
    }
}
