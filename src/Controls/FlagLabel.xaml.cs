/*
 * A Label whose OnSetted flag reports whether Value lies in the range from MinSetValue to
 * MaxSetValue, with ComparedMode choosing which end of the range is inclusive. The constructor
 * binds OnSetted to these four inputs through a private multi-value converter, so the flag is
 * recomputed whenever any of them changes. Source, CornerRadius and the two on-set brushes are
 * plain dependency properties with no logic in this class.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.ComponentModel;

namespace Norremex.Controls
{
    public partial class FlagLabel : Label
    {
        /// <summary>
        /// Mode 0, the default, includes MinSetValue and excludes MaxSetValue; any other mode value
        /// flips both ends.
        /// </summary>
        public static readonly DependencyProperty ComparedModeProperty = DependencyProperty.Register("ComparedMode", typeof(int), typeof(FlagLabel), new PropertyMetadata(0));
        /// <summary>
        /// Defaults to true, but the binding set in the constructor supplies the value from then
        /// on.
        /// </summary>
        public static readonly DependencyProperty OnSettedProperty = DependencyProperty.Register("OnSetted", typeof(bool), typeof(FlagLabel), new PropertyMetadata(true));
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(string), typeof(FlagLabel), new PropertyMetadata(""));
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(FlagLabel), new PropertyMetadata(0.0));
        public static readonly DependencyProperty MinSetValueProperty = DependencyProperty.Register("MinSetValue", typeof(double), typeof(FlagLabel), new PropertyMetadata(-double.MaxValue));
        /// <summary>
        /// With the defaults of -double.MaxValue and double.MaxValue the range is open for ordinary
        /// values; in mode 0 a Value of exactly double.MaxValue still yields false, because the
        /// upper end is exclusive.
        /// </summary>
        public static readonly DependencyProperty MaxSetValueProperty = DependencyProperty.Register("MaxSetValue", typeof(double), typeof(FlagLabel), new PropertyMetadata(double.MaxValue));
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(FlagLabel));
        public static readonly DependencyProperty OnSetForegroundProperty = DependencyProperty.Register("OnSetForeground", typeof(Brush), typeof(FlagLabel));
        public static readonly DependencyProperty OnSetBackgroundProperty = DependencyProperty.Register("OnSetBackground", typeof(Brush), typeof(FlagLabel));

        /// <summary>
        /// Expects values in the order Value, MinSetValue, MaxSetValue, ComparedMode, as they are
        /// added in the constructor.
        /// </summary>
        private class ComparedConverter : IMultiValueConverter
        {

            public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // If any of the first three is not a double, for example
                // DependencyProperty.UnsetValue while a source is unresolved, it logs the problem
                // and reports false.
                if (!((values[0] is double) & (values[1] is double) & (values[2] is double)))
                {
                    Log.ToConsole(LogMsgType.Error, "Norremex.Controls.FlagLabel.ComparedConverter: Error values type");
                    return false;
                }
                // values[3] is unboxed straight to int, which throws if it holds anything else.
                int mode = (int)values[3];
                // Example with Min 10 and Max 20: Value 10 gives true in mode 0 and false
                // otherwise, and Value 20 gives false in mode 0 and true otherwise.
                if (mode == 0)
                {
                    return ((double)values[0] >= (double)values[1]) && ((double)values[0] < (double)values[2]);
                }
                else
                {
                    return ((double)values[0] > (double)values[1]) && ((double)values[0] <= (double)values[2]);
                }
            }

            /// <summary>
            /// Returns constant values whatever the input; it is reached only if the binding is
            /// made two-way.
            /// </summary>
            public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
            {
                return new object[]{0.0,-1.0,-1.0};
            }
        }

        public FlagLabel()
        {            
            InitializeComponent();

            // Each binding uses this control as its source, so the flag follows the control's own
            // properties; the order of Add calls must match the indices read in ComparedConverter.
            MultiBinding MB = new MultiBinding();
            MB.Bindings.Add(new Binding("Value") { Source = this });
            MB.Bindings.Add(new Binding("MinSetValue") { Source = this });
            MB.Bindings.Add(new Binding("MaxSetValue") { Source = this });
            MB.Bindings.Add(new Binding("ComparedMode") { Source = this });
            MB.Converter = new ComparedConverter();            

            // The binding is one-way by default, so a later direct assignment to OnSetted would
            // replace it with a local value, and the flag would stop following Value.
            this.SetBinding(FlagLabel.OnSettedProperty, MB);
        }

        public int ComparedMode
        {
            get
            {
                return (int)GetValue(ComparedModeProperty);
            }
            set
            {
                SetValue(ComparedModeProperty, value);
            }
        }

        public bool OnSetted
        {
            get
            {
                return (bool)GetValue(OnSettedProperty);
            }
            set
            {
                SetValue(OnSettedProperty, value);
            }
        }

        public string Source
        {
            get
            {
                return (string)GetValue(SourceProperty);
            }
            set
            {
                SetValue(SourceProperty, value);
            }
        }

        [DefaultValue(0), Category("輸入設置"), Description("數值")]
        public double Value
        {
            get
            {
                return (double)GetValue(ValueProperty);
            }
            set
            {
                SetValue(ValueProperty, value);
            }
        }

        public double MinSetValue
        {
            get
            {
                return (double)GetValue(MinSetValueProperty);
            }
            set
            {
                SetValue(MinSetValueProperty, value);
            }
        }

        public double MaxSetValue
        {
            get
            {
                return (double)GetValue(MaxSetValueProperty);
            }
            set
            {
                SetValue(MaxSetValueProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the corner radius of the control.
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

        public Brush OnSetForeground
        {
            get
            {
                return (Brush)GetValue(OnSetForegroundProperty);
            }
            set
            {
                SetValue(OnSetForegroundProperty, value);
            }
        }
        public Brush OnSetBackground
        {
            get
            {
                return (Brush)GetValue(OnSetBackgroundProperty);
            }
            set
            {
                SetValue(OnSetBackgroundProperty, value);
            }
        }
    }
}
