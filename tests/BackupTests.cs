/*
 * Checks that a ParamData backup from Global.BackupDatas restores through Global.RecoverDatas, and
 * that a changed, truncated or wrongly typed backup is refused with the matching
 * FileRecoveryState. Parallel runs are turned off because the tests share the static
 * Global.Informations.
 */
using System;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Norremex.Tests
{
    public class BackupTests
    {
        [Fact]
        public void BackupThenRestoreOfParamDataGivesTheValuesBack()
        {
            float[] values = Global.Informations.GetAllParamDataValue();
            values[1] = 111f;
            values[31] = 42.5f;
            Global.Informations.SetAllParamDataValue(values);

            byte[] backup = Global.BackupDatas(DataType.ParamData);
            Global.Informations.ClearParamDatas();
            // This proves the clear changed the values, so the restore check below cannot pass
            // trivially.
            Assert.NotEqual(values, Global.Informations.GetAllParamDataValue());

            Assert.Equal(FileRecoveryState.RecoverySuccess, Global.RecoverDatas(DataType.ParamData, backup));
            Assert.Equal(values, Global.Informations.GetAllParamDataValue());
            // This clears the data again so the other test starts from the same state.
            Global.Informations.ClearParamDatas();
        }

        [Fact]
        public void ChangedOrMistypedBackupIsRefused()
        {
            byte[] backup = Global.BackupDatas(DataType.ParamData);
            // A single flipped bit inside the backup must be refused as a format failure.
            backup[20] ^= 1;
            Assert.Equal(FileRecoveryState.FileFormatFailed, Global.RecoverDatas(DataType.ParamData, backup));

            byte[] setup = Global.BackupDatas(DataType.SetupData);
            // A setup backup offered as ParamData is reported as a type failure, not a format
            // failure.
            Assert.Equal(FileRecoveryState.DataTypeFailed, Global.RecoverDatas(DataType.ParamData, setup));

            // Both a backup cut short by 30 bytes and a 2-byte buffer are format failures.
            Array.Resize(ref setup, setup.Length - 30);
            Assert.Equal(FileRecoveryState.FileFormatFailed, Global.RecoverDatas(DataType.SetupData, setup));
            Assert.Equal(FileRecoveryState.FileFormatFailed, Global.RecoverDatas(DataType.SetupData, new byte[2]));
        }
    }
}
