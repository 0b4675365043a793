/*
 * A WPF button subclass stores its extra look settings as dependency properties: a corner radius,
 * hover and pressed brushes, and a separate set of brushes, thicknesses and a flag for an in-use
 * state. Each static field registers one property with the property system. Each matching CLR
 * property only forwards to GetValue and SetValue, so the values can come from XAML attributes,
 * styles, triggers or bindings. The class itself only stores these values and reacts to none of
 * them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Norremex.Controls
{
    /// <summary>
    /// Interaction logic for Button.xaml
    /// </summary>
    public partial class Button : System.Windows.Controls.Button
    {
        /// <summary>
        /// No metadata is passed, so the radius starts at the int default of 0 until it is set.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(int), typeof(Button));

        /// <summary>
        /// Brush properties registered without metadata start out null, so anything bound to them
        /// shows no brush until a value is given.
        /// </summary>
        public static readonly DependencyProperty MouseOverBackgroundProperty =
            DependencyProperty.Register("MouseOverBackground", typeof(System.Windows.Media.Brush), typeof(Button));

        public static readonly DependencyProperty PressedBackgroundProperty =
            DependencyProperty.Register("PressedBackground", typeof(System.Windows.Media.Brush), typeof(Button));

        public static readonly DependencyProperty InUseBackgroundProperty =
            DependencyProperty.Register("InUseBackground", typeof(System.Windows.Media.Brush), typeof(Button));

        public static readonly DependencyProperty MouseOverForegroundProperty =
            DependencyProperty.Register("MouseOverForeground", typeof(System.Windows.Media.Brush), typeof(Button));

        public static readonly DependencyProperty PressedForegroundProperty =
            DependencyProperty.Register("PressedForeground", typeof(System.Windows.Media.Brush), typeof(Button));

        /// <summary>
        /// Unlike the other brushes, this one has Gray as its default, so in-use text has a colour
        /// even when no style sets one.
        /// </summary>
        public static readonly DependencyProperty InUseForegroundProperty =
            DependencyProperty.Register("InUseForeground", typeof(System.Windows.Media.Brush), typeof(Button), new PropertyMetadata(System.Windows.Media.Brushes.Gray));

        public static readonly DependencyProperty InUseBorderBrushProperty =
            DependencyProperty.Register("InUseBorderBrush", typeof(System.Windows.Media.Brush), typeof(Button));

        /// <summary>
        /// Thickness is a struct, so without metadata these three start as a zero-width Thickness
        /// rather than null.
        /// </summary>
        public static readonly DependencyProperty InUseBorderThicknessProperty =
            DependencyProperty.Register("InUseBorderThickness", typeof(System.Windows.Thickness), typeof(Button));

        public static readonly DependencyProperty InUsePaddingProperty =
            DependencyProperty.Register("InUsePadding", typeof(System.Windows.Thickness), typeof(Button));

        public static readonly DependencyProperty InUseMarginProperty =
            DependencyProperty.Register("InUseMargin", typeof(System.Windows.Thickness), typeof(Button));

        /// <summary>
        /// This defaults to false, so a new button starts outside the in-use state until IsInUse is
        /// set.
        /// </summary>
        public static readonly DependencyProperty IsInUseProperty =
            DependencyProperty.Register("IsInUse", typeof(Boolean), typeof(Button), new PropertyMetadata(false));

        public Button()
        {
            // Loads the markup of this partial class. The registered defaults above already apply
            // before it runs.
            InitializeComponent();
        }

        /// <summary>
        /// WPF sets dependency properties from XAML and bindings by calling SetValue directly and
        /// skips these setters. Logic placed in a setter would therefore not run for those sources;
        /// change callbacks belong in the registration metadata.
        /// </summary>
        public int CornerRadius
        {
            set
            {
                this.SetValue(CornerRadiusProperty, value);
            }
            // The unboxing cast never sees null, since an unset int property reads back as 0.
            get { return (int)this.GetValue(CornerRadiusProperty); }
        }

        public System.Windows.Media.Brush MouseOverBackground
        {
            set
            {
                this.SetValue(MouseOverBackgroundProperty, value);
            }
            get { return (System.Windows.Media.Brush)this.GetValue(MouseOverBackgroundProperty); }
        }

        public System.Windows.Media.Brush PressedBackground
        {
            //將屬性值登錄到屬性系統中
            set
            {
                this.SetValue(PressedBackgroundProperty, value);
            }
            get { return (System.Windows.Media.Brush)this.GetValue(PressedBackgroundProperty); }
        }

        public System.Windows.Media.Brush InUseBackground
        {
            //將屬性值登錄到屬性系統中
            set
            {
                this.SetValue(InUseBackgroundProperty, value);
            }
            get { return (System.Windows.Media.Brush)this.GetValue(InUseBackgroundProperty); }
        }

        public System.Windows.Media.Brush MouseOverForeground
        {
            //將屬性值登錄到屬性系統中
            set
            {
                this.SetValue(MouseOverForegroundProperty, value);
            }
            get { return (System.Windows.Media.Brush)this.GetValue(MouseOverForegroundProperty); }
        }

        public System.Windows.Media.Brush PressedForeground
        {
            //將屬性值登錄到屬性系統中
            set
            {
                this.SetValue(PressedForegroundProperty, value);
            }
            get { return (System.Windows.Media.Brush)this.GetValue(PressedForegroundProperty); }
        }

        /// <summary>
        /// Reading this before anything sets it gives the Gray default from the registration, not
        /// null.
        /// </summary>
        public System.Windows.Media.Brush InUseForeground
        {
            //將屬性值登錄到屬性系統中
            set
            {
                this.SetValue(InUseForegroundProperty, value);
            }
            get { return (System.Windows.Media.Brush)this.GetValue(InUseForegroundProperty); }
        }


        public System.Windows.Media.Brush InUseBorderBrush
        {
            set
            {
                this.SetValue(InUseBorderBrushProperty, value);
            }
            get { return (System.Windows.Media.Brush)this.GetValue(InUseBorderBrushProperty); }
        }

        public System.Windows.Thickness InUseBorderThickness
        {
            set
            {
                this.SetValue(InUseBorderThicknessProperty, value);
            }
            get { return (System.Windows.Thickness)this.GetValue(InUseBorderThicknessProperty); }
        }

        public System.Windows.Thickness InUsePadding
        {

            set
            {
                this.SetValue(InUsePaddingProperty, value);
            }
            get { return (System.Windows.Thickness)this.GetValue(InUsePaddingProperty); }
        }

        public System.Windows.Thickness InUseMargin
        {
            set
            {
                this.SetValue(InUseMarginProperty, value);
            }
            get { return (System.Windows.Thickness)this.GetValue(InUseMarginProperty); }
        }

        /// <summary>
        /// This reads false until it is set, so the Boolean cast also works on a fresh button.
        /// </summary>
        public Boolean IsInUse
        {
            set
            {
                this.SetValue(IsInUseProperty, value);
            }
            get { return (Boolean)this.GetValue(IsInUseProperty); }
        }
    }
}
