/*
 * Exercises Informations directly, without any device: the channel-to-radio mapping derived from
 * the setup table, refusal of tables with the wrong length, the beginner parameter defaults, and
 * equality between a RadioProperty and a Property.
 */
using Norremex.GH57.Struct;
using Xunit;

namespace Norremex.Tests
{
    public class InformationsTests
    {
        [Fact]
        public void SetAllSetupDataValueMovesRadioMappingToNewChannels()
        {
            Informations info = new Informations();
            // With the default setup, channel 1 maps to Ail and channel 8 to Aux2.
            Assert.Equal(Radio.Ail, info.RadioMapping[1]);
            Assert.Equal(Radio.Aux2, info.RadioMapping[8]);

            float[] values = info.GetAllSetupDataValue();
            // Swaps the two channel numbers. SetAllSetupDataValue must rebuild RadioMapping from
            // them, so Ail moves to 8 and Aux2 to 1.
            values[(int)Setup.Ch_Number_Ale] = 8;
            values[(int)Setup.Ch_Number_Aux2] = 1;
            Assert.True(info.SetAllSetupDataValue(values));

            Assert.Equal(Radio.Ail, info.RadioMapping[8]);
            Assert.Equal(Radio.Aux2, info.RadioMapping[1]);
            Assert.Equal(8f, info.GetSetupDataValue(Setup.Ch_Number_Ale));
        }

        [Fact]
        public void TableOfWrongLengthIsRefused()
        {
            Informations info = new Informations();
            float[] before = info.GetAllSetupDataValue();

            // Each array is one element off its expected length. The setup table is then compared
            // to show that a refused call changes nothing.
            Assert.False(info.SetAllSetupDataValue(new float[61]));
            Assert.False(info.SetAllParamDataValue(new float[63]));
            Assert.False(info.SetAllRadioValue(new ushort[11]));

            Assert.Equal(before, info.GetAllSetupDataValue());
        }

        [Fact]
        public void BeginnerParamDatasLeavesIndexSixAlone()
        {
            Informations info = new Informations();
            float[] values = info.GetAllParamDataValue();
            // Index 1 and index 6 are both moved away from their defaults. Afterwards Swash_Style
            // is back at 60, while Heli_Size keeps 1.
            values[1] = 100f;
            values[6] = 1f;
            info.SetAllParamDataValue(values);

            info.BeginnerParamDatas();

            Assert.Equal(60f, info.GetParamDataProperty(Param.Swash_Style).Value);
            Assert.Equal(1f, info.GetParamDataProperty(Param.Heli_Size).Value);
        }

        [Fact]
        public void RadioPropertyEqualsSettingOfSameValue()
        {
            // Equality depends on the value, 1024: the same value matches, and 1025 does not.
            RadioProperty radio = new RadioProperty(324, 1724, 1024, 7, 1024);
            Assert.True(radio.Equals(new Property(0, 0, 0f, 2000f, 1024f, 1f, 0f)));
            Assert.False(radio.Equals(new Property(0, 0, 0f, 2000f, 1025f, 1f, 0f)));
        }
    }
}
