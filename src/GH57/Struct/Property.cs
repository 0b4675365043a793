/*
 * Stores one device parameter as a float in raw units, along with its limits, default, beginner
 * preset and a linear scale (zoom, offset) that converts it for display. UIValue converts between
 * raw and display units, and both setters notify under the name UIValue. Neither setter clamps to
 * the limits.
 */
using System;
using System.ComponentModel;

namespace Norremex.GH57.Struct
{
    public class Property: INotifyPropertyChanged
    {
        private float value;

        public event PropertyChangedEventHandler PropertyChanged;

        public readonly byte[] matrix;
        public readonly float minValue;
        public readonly float maxValue;
        public readonly float defaultValue;
        public readonly float beginner;
        public readonly float zoom;
        public readonly float offset;

        public Property(byte matrix1, byte matrix2, float minValue, float maxValue, float defaultValue, float beginner, float zoom, float offset)
        {
            this.value = defaultValue;

            this.matrix = new byte[2] { matrix1, matrix2 };
            this.minValue = minValue;
            this.maxValue = maxValue;
            this.defaultValue = defaultValue;
            this.beginner = beginner;
            this.zoom = zoom;
            this.offset = offset;
        }

        /// <summary>
        /// Sets beginner equal to defaultValue, so Beginner() and Clear() do the same thing for
        /// properties built this way.
        /// </summary>
        public Property(byte matrix1, byte matrix2, float minValue, float maxValue, float defaultValue, float zoom, float offset)
        {
            this.value = defaultValue;

            this.matrix = new byte[2] { matrix1, matrix2 };
            this.minValue = minValue;
            this.maxValue = maxValue;
            this.defaultValue = defaultValue;
            this.beginner = defaultValue;
            this.zoom = zoom;
            this.offset = offset;
        }

        public float Value
        {
            set
            {
                this.value = value;
                // Raises UIValue, so listeners bound to the display value refresh after a raw
                // write; no notification names Value.
                if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("UIValue"));
            }
            get { return value; }
        }

        /// <summary>
        /// Setting it applies the inverse of the getter: with zoom 0.5 and offset 10, UI 40 stores
        /// 40*0.5+10 = 30, and the getter returns (30-10)/0.5 = 40. A zoom of 0 gives infinity or
        /// NaN in the getter rather than an exception.
        /// </summary>
        public float UIValue
        {
            set
            {
                this.value = value * zoom + offset;
                if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("UIValue"));
            }

            get { return (value - offset) / zoom; }
        }

        /// <summary>
        /// A negative zoom reverses the order, so the raw minimum becomes the display maximum: zoom
        /// -1, offset 0 and limits 0..100 give a display range of -100..0.
        /// </summary>
        public float UIMaxValue
        {
            get { return ((zoom >= 0 ? maxValue : minValue) - offset) / zoom; }
        }

        public float UIMinValue
        {
            get { return ((zoom >= 0 ? minValue : maxValue) - offset) / zoom; }
        }

        public void Clear()
        {
            Value = defaultValue;
        }

        public void Beginner()
        {
            Value = beginner;
        }

        /// <summary>
        /// Compares only the current raw value, not the limits or matrix; it is an overload, so
        /// object.Equals and GetHashCode keep reference semantics.
        /// </summary>
        public bool Equals(Property p)
        {
            if (p == null)
                return false;

            return Value.Equals(p.Value);
        }
    }
}
