/*
 * Turns an int array into version text for WPF bindings, starting with preText and using two
 * parts, or three when n is 3.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Norremex.Converters
{
    public class ToVersionConverter : IValueConverter
    {
        public ToVersionConverter()
            : this("", 2)
        { }

        public ToVersionConverter(string preText)
            : this(preText, 2)
        { }
        private string preText = "";
        private int n = 2;
        public ToVersionConverter(string preText, int n)
        {
            this.preText = preText;
            this.n = n;
        }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is int[]))
            {
                Log.ToConsole(LogMsgType.Warning, "Norremex.Converters.ToVersionConverter: Error values type");
                return "N/A";
            }
            int[] version = (int[])value;

            // version needs at least two elements, or three when n is 3. With preText "v", {1, 2,
            // 3} and n 3, the result is "v1.2.3"; any other n gives "v1.2".
            string ret = preText + version[0] + "." + version[1];
            if (n == 3) ret += "." + version[2];
            return ret;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The text is not parsed back: any string gives 1, and anything else gives 0.
            if (!(value is string))
                return 0;
            return 1;
        }
    }
}
