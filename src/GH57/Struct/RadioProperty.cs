/*
 * Keeps one radio channel's raw 16-bit value together with its fixed limits and a linear scale,
 * and exposes the value both raw and in UI units, where UI = (raw − offset) / zoom. Setting either
 * form raises PropertyChanged, and Clear restores the constructor default through the raw setter.
 */
using System.ComponentModel;

namespace Norremex.GH57.Struct
{
    public class RadioProperty : INotifyPropertyChanged
    {
        public readonly ushort defaultValue;
        public readonly ushort minValue;
        public readonly ushort maxValue;
        public readonly ushort zoom;
        public readonly ushort offset;
        private ushort value;

        public event PropertyChangedEventHandler PropertyChanged;

        public RadioProperty(ushort minValue, ushort maxValue, ushort defaultValue, ushort zoom, ushort offset)
        {
            this.value = defaultValue;
            this.defaultValue = defaultValue;
            this.minValue = minValue;
            this.maxValue = maxValue;
            this.zoom = zoom;
            this.offset = offset;
        }

        public ushort Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
                if (this.PropertyChanged == null)
                    return;
                this.PropertyChanged(this, new PropertyChangedEventArgs("Value"));
                this.PropertyChanged(this, new PropertyChangedEventArgs("UIValue"));
            }
        }

        /// <summary>
        /// A raw value of 0 reads as 0 instead of being scaled; otherwise integer division
        /// truncates toward zero, e.g. with offset 1024 and zoom 7 a raw 1100 gives 76 / 7 = 10.
        /// </summary>
        public int UIValue
        {
            get
            {
                if (this.value == 0)
                    return 0;
                return (this.value - this.offset) / this.zoom;
            }
            set
            {
                // Inverse of the getter: UI 10 with zoom 7 and offset 1024 stores 1094, so a raw
                // 1100 does not survive a round trip. The ushort cast wraps anything outside
                // 0–65535, and only UIValue is announced.
                this.value = (ushort)(value * this.zoom + this.offset);
                if (this.PropertyChanged == null)
                    return;
                this.PropertyChanged(this, new PropertyChangedEventArgs("UIValue"));
            }
        }

        /// <summary>
        /// With raw limits 324 and 1724, offset 1024 and zoom 7, this gives 100 and UIMinValue
        /// gives −100.
        /// </summary>
        public int UIMaxValue
        {
            get
            {
                if (this.zoom >= 0)
                    return (this.maxValue - this.offset) / this.zoom;
                return (this.minValue - this.offset) / this.zoom;
            }
        }

        public int UIMinValue
        {
            get
            {
                if (this.zoom >= 0)
                    return (this.minValue - this.offset) / this.zoom;
                return (this.maxValue - this.offset) / this.zoom;
            }
        }

        public void Clear()
        {
            this.Value = this.defaultValue;
        }

        /// <summary>
        /// Compares the raw Value, widened to float, with p.Value; UI scaling is not applied.
        /// </summary>
        public bool Equals(Property p)
        {
            if (p == null)
                return false;
            return ((float)this.Value).Equals(p.Value);
        }
    }
}
