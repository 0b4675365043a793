/*
 * Byte codes for the device protocol: the reply status, the command byte that selects each
 * request, and the mode the device reports it is running in.
 */
namespace Norremex.Communication
{
    public enum Response : byte 
    {
        Denial = 0,
        Accept = 1
    }

    public enum Command : byte 
    {
        AskBootState =      0x00, 
        AskBLVersion =      0x01,
        SetBirarySize =     0x02, 
        AskPacketSize =     0x03, 
        SendBirary =        0x04,

        SendReset =         0x05,
        SetDefault =        0x06,

        AskAppVersion =     0x08,

        SetPassword =       0x09,
        CheckPassword =     0x0A,

        AskBluetoothMAC =   0x0C,

        AskSerialNumber =   0x0D,

        CheckUpdateKey =    0x0E,

        SendUISource =      0x14,

        SendRadioCalibrate =    0x1B,
        AskCalibrateValue =     0x1C,
        SendMotorTest =         0x1E,

        SendBinding =           0x23,

        SendCustomFailSafe =    0x25,

        AskRadio =              0x52,
        AskSetupDatas =         0x53,
        /// <summary>
        /// AskParamDatas is 0x50, lower than the two Ask codes listed above it, so codes are
        /// neither consecutive nor sorted.
        /// </summary>
        AskParamDatas =         0x50,
        UpdateSetupDatas =      0x41,
        UpdateParamDatas =      0x42,
    }

    public enum BootState : byte 
    {
        BootLoader  = 0x00,
        Application = 0x01,
        /// <summary>
        /// NULL has no explicit value and so becomes 0x02.
        /// </summary>
        NULL
    }
}
