/*
 * Turns the shared Informations parameter or setup values into a signed byte blob, and restores
 * them from one. BackupDatas adds a four-byte header of device ID, two version bytes and data
 * type, then Encode puts a four-byte length in front and a SHA-1 signature at the end.
 * RecoverDatas runs Decode, which returns null on a bad length or a signature mismatch, and then
 * checks the header against the current device before writing the values back.
 */
using System;
using System.Security.Cryptography;
using Norremex.Communication;
using Norremex.GH57.Struct;

namespace Norremex
{
    partial class Global
    {
        // 與設備之通訊
        public static CommunicationProcess commProcess = null;

        //設備之資訊
        public readonly static Informations Informations = new Informations();
        public readonly static UpdateInfo UpdateInfo = new UpdateInfo();

        private static byte[] Encode(byte[] Data)
        {
            // The length prefix uses the machine's byte order, and Decode reads it back the same
            // way.
            byte[] datalen = BitConverter.GetBytes(Data.Length);
            byte[] tempArray = new byte[Data.Length + 1];
            Array.Copy(Data, 0, tempArray, 0, Data.Length);
            // The hash covers the payload followed by one extra 'G' byte, so Decode must append
            // the same byte to match.
            tempArray[tempArray.Length - 1] = (byte)'G';

            SHA1 sha = new SHA1CryptoServiceProvider();
            byte[] sign = sha.ComputeHash(tempArray);
            // An 8-byte payload gives 4 + 8 + 20 = 32 bytes, since SHA-1 yields 20 bytes.
            byte[] ReturnData = new byte[datalen.Length + Data.Length + sign.Length];
            Array.Copy(datalen, 0, ReturnData, 0, 4);
            Array.Copy(Data, 0, ReturnData, 4, Data.Length);
            Array.Copy(sign, 0, ReturnData, Data.Length + 4, sign.Length);
            return ReturnData;
        }

        private static byte[] Decode(byte[] SignedData)
        {
            if (SignedData.Length < 4) return null;
            int DataLen = BitConverter.ToInt32(SignedData, 0);
            // Negative lengths and lengths past the end are rejected, and whatever follows the
            // data is taken as the signature.
            if (DataLen < 0 || DataLen > SignedData.Length - 4) return null;
            byte[] Data = new byte[DataLen];
            Array.Copy(SignedData, 4, Data, 0, DataLen);
            byte[] Sign = new byte[SignedData.Length - DataLen - 4];
            Array.Copy(SignedData, Data.Length + 4, Sign, 0, Sign.Length);

            byte[] tempArray = new byte[Data.Length + 1];
            Array.Copy(Data, 0, tempArray, 0, Data.Length);
            tempArray[tempArray.Length - 1] = (byte)'G';

            SHA1 sha = new SHA1CryptoServiceProvider();
            byte[] nowSign = sha.ComputeHash(tempArray);
            // Any signature that is not exactly the hash length, such as a truncated one, fails
            // here.
            if (Sign.Length != nowSign.Length) return null;
            for (int i = 0; i < Sign.Length; ++i)
            {
                if (Sign[i] != nowSign[i])
                    return null;
            }
            return Data;
        }

        public static byte[] BackupDatas(DataType dataType)
        {
            byte[] Data;
            if (dataType == DataType.ParamData)
                Data = Converter.FloatArrayToByteArray(Informations.GetAllParamDataValue());
            else
                Data = Converter.FloatArrayToByteArray(Informations.GetAllSetupDataValue());


            // Header layout: byte 0 is the device ID, bytes 1 and 2 are the software version, byte
            // 3 is the data type, and the float bytes follow.
            byte[] tempData = new byte[Data.Length + 4];
            tempData[0] = Informations.DeviceID;
            tempData[1] = (byte)Informations.SwVersion[0];
            tempData[2] = (byte)Informations.SwVersion[1];
            tempData[3] = (byte)dataType;
            Array.Copy(Data, 0, tempData, 4, Data.Length);
            return Global.Encode(tempData);
        }

        public static FileRecoveryState RecoverDatas(DataType dataType, byte[] SignedData)
        {
            byte[] decodeData = Decode(SignedData);
            if (decodeData == null)
                return FileRecoveryState.FileFormatFailed;
            // Checks run in order, so the first mismatch decides the returned state.
            if (decodeData[0] != Informations.DeviceID)
                return FileRecoveryState.UnSupportedDevice;
            if (decodeData[1] != (byte)Informations.SwVersion[0] || decodeData[2] != (byte)Informations.SwVersion[1])
                return FileRecoveryState.UnSupportedVersion;
            if (decodeData[3] != (byte)dataType)
                return FileRecoveryState.DataTypeFailed;

            // Only the bytes after the four-byte header are converted back to floats.
            byte[] Data = new byte[decodeData.Length - 4];
            Array.Copy(decodeData, 4, Data, 0, decodeData.Length - 4);
            if (dataType == DataType.ParamData)
                Informations.SetAllParamDataValue(Converter.ByteArrayToFloatArray(Data));
            else
                Informations.SetAllSetupDataValue(Converter.ByteArrayToFloatArray(Data));

            return FileRecoveryState.RecoverySuccess;
        }
    }
}
