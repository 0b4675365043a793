/*
 * Holds the device's working data in three fixed tables (parameters, setup values and radio
 * channels) plus identification and version info, and raises PropertyChanged when the firmware or
 * bootloader version array is replaced. The constructor fills only some slots of the two 62-entry
 * tables with Property objects; the bulk getters report empty slots as 0 and the bulk setters skip
 * them. Radio channel numbers stored in the setup table also drive radioMapping, which maps a
 * channel number to a Radio; it is built in the constructor and rebuilt whenever the whole setup
 * table is replaced. Equality compares parameter values only.
 */
using System.ComponentModel;
using System.Linq;

namespace Norremex.GH57.Struct
{
    public class Informations : INotifyPropertyChanged
    {
        /// <summary>
        /// Two identifier strings for the same device in different formats; UsbID hands out this
        /// array itself, so changes to its elements are seen by every reader.
        /// </summary>
        private string[] usbID = new string[2] { "USB\\VID_2A74&PID_4798", "VID&00022A74_PID&4798" };
        private byte deviceID = 152;
        /// <summary>
        /// Set in code rather than read from the device, and its setter raises no PropertyChanged,
        /// unlike FwVersion and BLVersion.
        /// </summary>
        private int[] _SwVersion = new int[3] { 1, 1, 4 };
        /// <summary>
        /// Both version arrays stay all zero until CommunicationProcess.AskVersion or AskBLVersion
        /// replaces the whole array through the property setter; notification happens only on
        /// assignment, so changing an element in place raises nothing.
        /// </summary>
        private int[] _FwVersion = new int[3];
        private int[] _BLVersion = new int[3];
        public byte UISource = 1;
        public byte Page;
        /// <summary>
        /// Indexed by (int)Param; only indices 0–31 are filled by the constructor, so slots 32–61
        /// stay null and every loop over the table must tolerate that.
        /// </summary>
        private readonly Property[] paramData = new Property[62];
        /// <summary>
        /// Indexed by (int)Setup and filled sparsely in the constructor: slots 23, 33–36 and 46–61
        /// stay null.
        /// </summary>
        private readonly Property[] setupData = new Property[62];
        /// <summary>
        /// All twelve slots are filled in the constructor, yet the loops below still check each one
        /// for null.
        /// </summary>
        private readonly RadioProperty[] radios = new RadioProperty[12];
        /// <summary>
        /// Maps a channel number, used as the index, to the Radio on that channel; with nine slots,
        /// channel numbers must stay in 0–8 or the assignment throws IndexOutOfRangeException.
        /// </summary>
        private Radio[] radioMapping = new Radio[9];
        /// <summary>
        /// These three counts are the loop bounds of the bulk methods and must equal the array
        /// sizes above; a smaller array would throw in those loops, and a larger one would leave
        /// its tail unread.
        /// </summary>
        public int ParamLength
        {
            get
            {
                return 62;
            }
        }

        public int SetupLength
        {
            get
            {
                return 62;
            }
        }

        public int RadioLength
        {
            get
            {
                return 12;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string[] UsbID
        {
            get
            {
                return this.usbID;
            }
        }

        public byte DeviceID
        {
            get
            {
                return this.deviceID;
            }
        }

        public int[] SwVersion
        {
            get
            {
                return this._SwVersion;
            }
            set
            {
                this._SwVersion = value;
            }
        }

        /// <summary>
        /// Replacing the array notifies listeners with the name FwVersion; the null check skips
        /// raising the event when nobody has subscribed.
        /// </summary>
        public int[] FwVersion
        {
            get
            {
                return this._FwVersion;
            }
            set
            {
                this._FwVersion = value;
                if (this.PropertyChanged == null)
                    return;
                this.PropertyChanged(this, new PropertyChangedEventArgs("FwVersion"));
            }
        }

        public int[] BLVersion
        {
            get
            {
                return this._BLVersion;
            }
            set
            {
                this._BLVersion = value;
                if (this.PropertyChanged == null)
                    return;
                this.PropertyChanged(this, new PropertyChangedEventArgs("BLVersion"));
            }
        }

        public RadioProperty[] Radios
        {
            get
            {
                return this.radios;
            }
        }

        public Radio[] RadioMapping
        {
            get
            {
                return this.radioMapping;
            }
        }

        public Informations()
        {
            // Each Param slot is built from fixed constants with an eight-argument Property
            // constructor; the slot index, not the second argument, decides which Param reads it,
            // e.g. index 11 is built with 20 as its second argument.
            this.paramData[0] = new Property(0, 0, 0.0f, 0.0f, 1f, 1f, 1f, 0.0f);
            this.paramData[1] = new Property(0, 0, 40f, 120f, 80f, 60f, 1f, 20f);
            this.paramData[2] = new Property(0, 1, 40f, 120f, 80f, 60f, 1f, 20f);
            this.paramData[3] = new Property(0, 2, 40f, 120f, 80f, 100f, 1f, 20f);
            this.paramData[4] = new Property(0, 3, 0.0f, 10f, 2f, 2f, 1f, 0.0f);
            this.paramData[5] = new Property(0, 4, 0.0f, 50f, 10f, 10f, 0.5f, 0.0f);
            this.paramData[6] = new Property(0, 5, 0.0f, 1f, 0.0f, 0.0f, 1f, 0.0f);
            this.paramData[7] = new Property(0, 6, -100f, 100f, 15f, 60f, 1f, 0.0f);
            this.paramData[8] = new Property(0, 7, 0.0f, 1f, 0.0f, 0.0f, 1f, 0.0f);
            this.paramData[9] = new Property(0, 8, 0.0f, 100f, 45f, 45f, 1f, 0.0f);
            this.paramData[10] = new Property(0, 9, 0.0f, 100f, 45f, 45f, 1f, 0.0f);
            this.paramData[11] = new Property(0, 20, 40f, 120f, 100f, 70f, 1f, 20f);
            this.paramData[12] = new Property(0, 21, 40f, 120f, 80f, 80f, 1f, 20f);
            this.paramData[13] = new Property(0, 22, 0.0f, 10f, 5f, 5f, 1f, 0.0f);
            this.paramData[14] = new Property(0, 23, 0.0f, 100f, 55f, 0.0f, 1f, 0.0f);
            this.paramData[15] = new Property(0, 24, 50f, 120f, 80f, 80f, 1f, 0.0f);
            this.paramData[16] = new Property(0, 25, 20f, 100f, 60f, 60f, 1f, 0.0f);
            this.paramData[17] = new Property(0, 26, 0.0f, 100f, 50f, 50f, 1f, 0.0f);
            this.paramData[18] = new Property(0, 27, 0.0f, 100f, 50f, 50f, 1f, 0.0f);
            this.paramData[19] = new Property(0, 28, -100f, 100f, 50f, 50f, 1f, 0.0f);
            this.paramData[20] = new Property(0, 29, 0.0f, 50f, 20f, 20f, 0.5f, 0.0f);
            this.paramData[21] = new Property(0, 30, 0.0f, 20f, 9f, 9f, 0.2f, 0.0f);
            this.paramData[22] = new Property(0, 31, -50f, 50f, 0.0f, 0.0f, 1f, 0.0f);
            this.paramData[23] = new Property(0, 32, 0.0f, 1f, 0.0f, 0.0f, 1f, 0.0f);
            this.paramData[24] = new Property(0, 33, 0.0f, 1f, 0.0f, 0.0f, 1f, 0.0f);
            this.paramData[25] = new Property(0, 34, 0.0f, 100f, 30f, 30f, 1f, 0.0f);
            this.paramData[26] = new Property(0, 35, 0.0f, 100f, 30f, 30f, 1f, 0.0f);
            this.paramData[27] = new Property(0, 40, 0.0f, 100f, 30f, 30f, 1.25f, -25f);
            this.paramData[28] = new Property(0, 41, 0.0f, 10f, 3f, 3f, 1f, 0.0f);
            this.paramData[29] = new Property(0, 42, 0.0f, 1f, 1f, 1f, 1f, 0.0f);
            this.paramData[30] = new Property(0, 43, 0.0f, 100f, 15f, 15f, 1f, 0.0f);
            this.paramData[31] = new Property(0, 44, 0.0f, 100f, 15f, 15f, 1f, 0.0f);
            // The setup slots are assigned out of index order, and the slot index is what
            // GetSetupDataValue uses: setupData[7] is built with (2, 0) and setupData[2] with (2,
            // 1), so reordering these lines is harmless, but changing an index moves the value to
            // another Setup member.
            this.setupData[0] = new Property(0, 0, 0.0f, 0.0f, 1f, 1f, 0.0f);
            this.setupData[1] = new Property(1, 0, 0.0f, 1f, 0.0f, 1f, 0.0f);
            this.setupData[7] = new Property(2, 0, 1f, 8f, 6f, 1f, 0.0f);
            this.setupData[2] = new Property(2, 1, 1f, 8f, 1f, 1f, 0.0f);
            this.setupData[3] = new Property(2, 2, 1f, 8f, 2f, 1f, 0.0f);
            this.setupData[5] = new Property(2, 3, 1f, 8f, 4f, 1f, 0.0f);
            this.setupData[4] = new Property(2, 4, 1f, 8f, 3f, 1f, 0.0f);
            this.setupData[6] = new Property(2, 5, 1f, 8f, 5f, 1f, 0.0f);
            this.setupData[8] = new Property(2, 6, 1f, 8f, 7f, 1f, 0.0f);
            this.setupData[9] = new Property(2, 7, 1f, 8f, 8f, 1f, 0.0f);
            this.setupData[37] = new Property(2, 8, 0.0f, 5f, 0.0f, 1f, 0.0f);
            this.setupData[44] = new Property(2, 9, 1f, 2f, 1f, 1f, 0.0f);
            this.setupData[10] = new Property(4, 0, 0.0f, 4f, 1f, 1f, 0.0f);
            this.setupData[11] = new Property(4, 1, -1f, 1f, 1f, 1f, 0.0f);
            this.setupData[14] = new Property(8, 0, -1f, 1f, 1f, 1f, 0.0f);
            this.setupData[15] = new Property(8, 1, -1f, 1f, 1f, 1f, 0.0f);
            this.setupData[16] = new Property(8, 2, -1f, 1f, 1f, 1f, 0.0f);
            this.setupData[12] = new Property(6, 0, 0.0f, 4f, 0.0f, 1f, 0.0f);
            this.setupData[13] = new Property(8, 3, -1f, 1f, 1f, 1f, 0.0f);
            this.setupData[17] = new Property(9, 0, -500f, 500f, 0.0f, 5f, 0.0f);
            this.setupData[18] = new Property(9, 1, -500f, 500f, 0.0f, 5f, 0.0f);
            this.setupData[19] = new Property(9, 2, -500f, 500f, 0.0f, 5f, 0.0f);
            this.setupData[20] = new Property(9, 3, -1000f, 1000f, 0.0f, 10f, 0.0f);
            this.setupData[21] = new Property(9, 4, -1000f, 1000f, 0.0f, 10f, 0.0f);
            this.setupData[22] = new Property(9, 5, -1000f, 1000f, 0.0f, 10f, 0.0f);
            this.setupData[24] = new Property(11, 0, 60f, 140f, 100f, 1f, 0.0f);
            this.setupData[38] = new Property(11, 2, 0.5f, 1.5f, 1f, 0.01f, 0.0f);
            this.setupData[39] = new Property(11, 3, 0.5f, 1.5f, 1f, -0.01f, 0.0f);
            this.setupData[40] = new Property(11, 4, -1.4285715f, 1.4285715f, 0.0f, 0.014285714f, 0.0f);
            this.setupData[41] = new Property(11, 5, -1.4285715f, 1.4285715f, 0.0f, 0.014285714f, 0.0f);
            this.setupData[42] = new Property(11, 6, -1.4285715f, 1.4285715f, 0.0f, 0.014285714f, 0.0f);
            this.setupData[43] = new Property(11, 7, -1.4285715f, 1.4285715f, 0.0f, 0.014285714f, 0.0f);
            this.setupData[25] = new Property(12, 0, 0.5f, 1f, 1f, 1f, 0.0f);
            this.setupData[26] = new Property(12, 1, -1f, 1f, 1f, 1f, 0.0f);
            this.setupData[45] = new Property(12, 4, -50f, 50f, 0.0f, 1f, 0.0f);
            this.setupData[27] = new Property(12, 2, 40f, 140f, 80f, 1f, 0.0f);
            this.setupData[28] = new Property(12, 3, 40f, 140f, 80f, 1f, 0.0f);
            this.setupData[29] = new Property(13, 0, 0.0f, 1f, 0.0f, 1f, 0.0f);
            this.setupData[30] = new Property(13, 1, 2f, 30f, 10f, 1f, 0.0f);
            this.setupData[31] = new Property(13, 2, -6000f, 6000f, -3300f, 35f, 0.0f);
            this.setupData[32] = new Property(13, 3, -6000f, 6000f, 3300f, 35f, 0.0f);
            // Arguments are min, max, default, zoom and offset. For slots 0, 1 and 5 the UI range
            // is (324 − 1024) / 7 = −100 to (1724 − 1024) / 7 = 100; for slots 2–4, 6 and 7 it is
            // −140 to 140; slots 8–11 map raw 0–1 straight to UI 0–1.
            this.radios[0] = new RadioProperty(324, 1724, 0, 7, 1024);
            this.radios[1] = new RadioProperty(324, 1724, 0, 7, 1024);
            this.radios[5] = new RadioProperty(324, 1724, 0, 7, 1024);
            this.radios[2] = new RadioProperty(44, 2004, 0, 7, 1024);
            this.radios[3] = new RadioProperty(44, 2004, 0, 7, 1024);
            this.radios[4] = new RadioProperty(44, 2004, 0, 7, 1024);
            this.radios[6] = new RadioProperty(44, 2004, 0, 7, 1024);
            this.radios[7] = new RadioProperty(44, 2004, 0, 7, 1024);
            this.radios[8] = new RadioProperty(0, 1, 0, 1, 0);
            this.radios[9] = new RadioProperty(0, 1, 0, 1, 0);
            this.radios[10] = new RadioProperty(0, 1, 0, 1, 0);
            this.radios[11] = new RadioProperty(0, 1, 0, 1, 0);
            // Must run after setupData is filled, since each channel number is read from it; the
            // float is truncated by the int cast, and a value outside 0–8 throws. If two Setup
            // entries hold the same number, the later line's Radio ends up in that slot.
            this.radioMapping[(int)this.GetSetupDataValue(Setup.Ch_Number_Pit)] = Radio.Pit;
            this.radioMapping[(int)this.GetSetupDataValue(Setup.Ch_Number_Ale)] = Radio.Ail;
            this.radioMapping[(int)this.GetSetupDataValue(Setup.Ch_Number_Ele)] = Radio.Ele;
            this.radioMapping[(int)this.GetSetupDataValue(Setup.Ch_Number_Rud)] = Radio.Rud;
            this.radioMapping[(int)this.GetSetupDataValue(Setup.Ch_Number_Thr)] = Radio.Thr;
            this.radioMapping[(int)this.GetSetupDataValue(Setup.Ch_Number_Ger)] = Radio.Gear;
            this.radioMapping[(int)this.GetSetupDataValue(Setup.Ch_Number_Aux1)] = Radio.Aux1;
            this.radioMapping[(int)this.GetSetupDataValue(Setup.Ch_Number_Aux2)] = Radio.Aux2;
        }

        /// <summary>
        /// Reads the slot directly, so a Param whose slot is null, such as any index from 32 on,
        /// throws NullReferenceException.
        /// </summary>
        public float GetParamDataValue(Param param)
        {
            return this.paramData[(int)param].Value;
        }

        public void SetParamDataValue(Param param, float value)
        {
            this.paramData[(int)param].Value = value;
        }

        /// <summary>
        /// Null slots are reported as 0, so the result always has ParamLength entries and does not
        /// show which values are real.
        /// </summary>
        public float[] GetAllParamDataValue()
        {
            float[] values = new float[this.ParamLength];
            for (int index = 0; index < this.ParamLength; ++index)
            {
                if (this.paramData[index] == null)
                    values[index] = 0.0f;
                else
                    values[index] = this.paramData[index].Value;
            }
            return values;
        }

        /// <summary>
        /// The length check runs before anything is written; after that, values aimed at null slots
        /// are dropped rather than creating a Property.
        /// </summary>
        public bool SetAllParamDataValue(float[] values)
        {
            if (values.Length != this.ParamLength)
            {
                Log.ToConsole(LogMsgType.Error, "Norremex.GH57.Struct.Information.SetAllParameterValue：資料長度錯誤。");
                return false;
            }
            for (int index = 0; index < this.ParamLength; ++index)
            {
                if (this.paramData[index] != null)
                    this.paramData[index].Value = values[index];
            }
            return true;
        }

        public Property GetParamDataProperty(Param param)
        {
            return this.paramData[(int)param];
        }

        /// <summary>
        /// Same direct read as GetParamDataValue; a Setup member pointing at an empty slot such as
        /// 23 throws.
        /// </summary>
        public float GetSetupDataValue(Setup set)
        {
            return this.setupData[(int)set].Value;
        }

        public void SetSetupDataValue(Setup set, float value)
        {
            this.setupData[(int)set].Value = value;
        }

        /// <summary>
        /// Same zero-for-null rule as GetAllParamDataValue.
        /// </summary>
        public float[] GetAllSetupDataValue()
        {
            float[] values = new float[this.SetupLength];
            for (int index = 0; index < this.SetupLength; ++index)
            {
                if (this.setupData[index] == null)
                    values[index] = 0.0f;
                else
                    values[index] = this.setupData[index].Value;
            }
            return values;
        }

        /// <summary>
        /// Rebuilds radioMapping from the incoming channel numbers before copying the values, so
        /// the mapping matches the new table. A channel number outside 0–8 throws midway, leaving
        /// some mapping entries changed and setupData untouched. A mapping slot that no incoming
        /// number names keeps its previous Radio.
        /// </summary>
        public bool SetAllSetupDataValue(float[] values)
        {
            if (values.Length != this.SetupLength)
            {
                Log.ToConsole(LogMsgType.Error, "Norremex.GH57.Struct.Information.SetAllSetupDataValue：資料長度錯誤。");
                return false;
            }
            this.radioMapping[(int)values[(int)Setup.Ch_Number_Ale]] = Radio.Ail;
            this.radioMapping[(int)values[(int)Setup.Ch_Number_Ele]] = Radio.Ele;
            this.radioMapping[(int)values[(int)Setup.Ch_Number_Pit]] = Radio.Pit;
            this.radioMapping[(int)values[(int)Setup.Ch_Number_Rud]] = Radio.Rud;
            this.radioMapping[(int)values[(int)Setup.Ch_Number_Thr]] = Radio.Thr;
            this.radioMapping[(int)values[(int)Setup.Ch_Number_Ger]] = Radio.Gear;
            this.radioMapping[(int)values[(int)Setup.Ch_Number_Aux1]] = Radio.Aux1;
            this.radioMapping[(int)values[(int)Setup.Ch_Number_Aux2]] = Radio.Aux2;
            for (int index = 0; index < this.SetupLength; ++index)
            {
                if (this.setupData[index] != null)
                    this.setupData[index].Value = values[index];
            }
            return true;
        }

        public Property GetSetupDataProperty(Setup set)
        {
            return this.setupData[(int)set];
        }

        public ushort GetRadioValue(Radio radio)
        {
            return this.radios[(int)radio].Value;
        }

        /// <summary>
        /// Requires exactly RadioLength values; each one is stored through RadioProperty.Value, so
        /// listeners receive Value and UIValue notifications per channel.
        /// </summary>
        public bool SetAllRadioValue(ushort[] values)
        {
            if (values.Length != this.RadioLength)
            {
                Log.ToConsole(LogMsgType.Error, "Norremex.GH57.Struct.Information.SetAllRadioValue：資料長度錯誤。");
                return false;
            }
            for (int index = 0; index < this.RadioLength; ++index)
            {
                if (this.radios[index] != null)
                    this.radios[index].Value = values[index];
            }
            // Writes the first eight raw values to the console at Error level on every successful
            // call.
            Log.ToConsole(LogMsgType.Error, values[0] + " " + values[1] + " " + values[2] + " " + values[3] + " " + values[4] + " " + values[5] + " " + values[6] + " " + values[7]);
            return true;
        }

        public RadioProperty GetRadioProperty(Radio radio)
        {
            return this.radios[(int)radio];
        }

        /// <summary>
        /// Calls Property.Beginner on every filled parameter slot except index 6, which is left
        /// untouched.
        /// </summary>
        public void BeginnerParamDatas()
        {
            for (int index = 0; index < this.ParamLength; ++index)
            {
                if (index != 6)
                {
                    Property property = this.paramData[index];
                    if (property != null)
                        property.Beginner();
                }
            }
        }

        public void ClearParamDatas()
        {
            foreach (Property property in this.paramData)
            {
                if (property != null)
                    property.Clear();
            }
        }

        public void ClearSetupDatas()
        {
            foreach (Property property in this.setupData)
            {
                if (property != null)
                    property.Clear();
            }
        }

        /// <summary>
        /// Resets all three tables; radio slots go back to their constructor default through the
        /// Value setter, so their listeners are notified.
        /// </summary>
        public void Clear()
        {
            foreach (Property property in this.paramData)
            {
                if (property != null)
                    property.Clear();
            }
            foreach (Property property in this.setupData)
            {
                if (property != null)
                    property.Clear();
            }
            foreach (RadioProperty radioProperty in this.radios)
            {
                if (radioProperty != null)
                    radioProperty.Clear();
            }
        }

        /// <summary>
        /// Compares only the parameter values in slot order, with nulls read as 0; setup data,
        /// radios and versions are ignored, and NaN in the same slot counts as equal under
        /// SequenceEqual's default comparer.
        /// </summary>
        public bool Equals(Informations p)
        {
            if (p == null)
                return false;
            return this.GetAllParamDataValue().SequenceEqual(p.GetAllParamDataValue());
        }
    }
}
