/*
 * Enums for log message kinds, the two data blocks, and file-restore outcomes.
 */
using Norremex.GH57.Struct;

using Norremex.Communication;
using Norremex;

namespace Norremex
{
    public enum LogMsgType { Incoming, Outgoing, Normal, Warning, Error };
    public enum DataType : int { ParamData, SetupData }
    public enum FileRecoveryState : int 
    { 
        RecoverySuccess, 
        UnSupportedDevice, 
        UnSupportedVersion,
        /// <summary>
        /// Values jump from 2 to 4, so 3 is unused.
        /// </summary>
        DataTypeFailed = 4,
        FileFormatFailed = 5
    }
}
