/*
 * Static helpers turn byte arrays into hex text and convert byte arrays to and from float or
 * ushort arrays. They use four bytes per float and two per ushort, in the machine's byte order,
 * through BitConverter.
 */
using System;
using System.Text;

namespace Norremex
{
    class Converter
    {
        public static string ByteArrayToHexString(byte[] data)
        {
            StringBuilder hex = new StringBuilder(data.Length * 3);
            foreach (byte b in data)
                hex.Append(Convert.ToString(b, 16).PadLeft(2, '0').PadRight(3, ' '));
            return hex.ToString().ToUpper();
        }

        public static byte[] FloatArrayToByteArray(float[] fData)
        {
            byte[] bData = new byte[fData.Length * 4];
            for (int i = 0; i < fData.Length; i++)
            {
                BitConverter.GetBytes(fData[i]).CopyTo(bData, i * 4);
            }
            return bData;
        }

        public static float[] ByteArrayToFloatArray(byte[] bData)
        {
            // Integer division drops leftover bytes: 7 bytes give one float, and the last 3 are
            // ignored.
            float[] fData = new float[bData.Length / 4];
            for (int i = 0; i < fData.Length; i++)
            {
                fData[i] = BitConverter.ToSingle(bData, i * 4);
            }
            return fData;
        }

        public static ushort[] ByteArrayToUshortArray(byte[] bData)
        {
            ushort[] fData = new ushort[bData.Length / 2];
            for (int i = 0; i < fData.Length; i++)
            {
                fData[i] = BitConverter.ToUInt16(bData, i * 2);
            }
            return fData;
        }
    }
}
