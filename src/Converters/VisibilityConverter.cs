/*
 * Maps a byte, float or bool binding value to one of two Visibility values. A match with the
 * configured value for that type gives TrueFor, and anything else gives FalseFor. Each constructor
 * sets the match value for one type only, so the other two types keep their defaults of 1, 1 and
 * true.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Norremex.Converters
{
    public class VisibilityConverter : IValueConverter
    {
        /// <summary>
        /// This field has no initializer, so every constructor that does not set it leaves it at
        /// Visible, the zero value of Visibility.
        /// </summary>
        private Visibility TrueFor;
        private float VisibleByteValue = 1;
        private float VisiblefloatValue = 1;
        private bool VisibleBoolValue = true;
        private Visibility FalseFor = Visibility.Collapsed;

        public VisibilityConverter(byte VisibleByteValue)
        {
            this.VisibleByteValue = VisibleByteValue;
        }

        public VisibilityConverter(float VisibleValue)
        {
            this.VisiblefloatValue = VisibleValue;
        }

        public VisibilityConverter(bool VisibleBoolValue)
        {
            this.VisibleBoolValue = VisibleBoolValue;
        }

        public VisibilityConverter(float VisibleValue, Visibility TrueFor, Visibility FalseFor)
        {
            this.VisiblefloatValue = VisibleValue;
            this.TrueFor = TrueFor;
            this.FalseFor = FalseFor;
        }

        public VisibilityConverter(bool VisibleBoolValue, Visibility TrueFor, Visibility FalseFor)
        {
            this.VisibleBoolValue = VisibleBoolValue;
            this.TrueFor = TrueFor;
            this.FalseFor = FalseFor;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Byte)
            {
                // The byte is widened to float for the comparison, so a converter built with byte
                // 3 matches only an incoming byte 3.
                if ((Byte)value == VisibleByteValue)
                    return TrueFor;
                else
                    return FalseFor;
            }
            else if (value is float)
            {
                // Floats are matched by exact equality, so 0.9999f does not count as the visible
                // value 1.
                if ((float)value == VisiblefloatValue)
                    return TrueFor;
                else
                    return FalseFor;
            }
            else if (value is bool)
            {
                if ((bool)value == VisibleBoolValue)
                    return TrueFor;
                else
                    return FalseFor;
            }
            else
            {
                // Any other type, null included, gives Collapsed whatever FalseFor holds.
                Log.ToConsole(LogMsgType.Warning, "Norremex.Converters.VisibilityConverter.Convert: Error values type");
                return Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion is one-way only: nothing is converted back.
            return null;
        }
    }
}
