/*
 * Five Command codes repeated as their own byte enum; two extra names share 0x41 and 0x42.
 */
using System.IO.Ports; 

using Norremex.GH57.Struct;

namespace Norremex.Communication
{
    public enum ResponseCommand : byte 
    {
        AskRadio =       0x52,
        AskSetupDatas =  0x53,
        AskParamDatas =  0x50,
        UpdateSetupDatas =0x41,
        UpdateParamDatas =0x42,

        UpdateSetupData  =0x41,
        UpdateParamData  =0x42
    }
}
