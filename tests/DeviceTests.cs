/*
 * Runs the protocol layer against a StandInDevice over its port. xUnit makes a new instance for
 * each test, so the constructor opens a fresh Communicator and CommunicationProcess for every
 * test, and Dispose closes the port and unplugs the device afterwards. The Communicator reports
 * trouble through two callbacks: the failure delegate counts into failures, and the removal
 * handler sets removed. Most tests end by asserting that no failure was counted. Values read back
 * from the device land in the shared Global.Informations object.
 */
using System;
using System.Linq;
using System.Management;
using System.Threading;
using Norremex.Communication;
using Norremex.Stubs;
using Xunit;

namespace Norremex.Tests
{
    public class DeviceTests : IDisposable
    {
        private readonly StandInDevice device = new StandInDevice();
        private readonly Communicator comm;
        private readonly CommunicationProcess process;
        /// <summary>
        /// Counts calls to the failure delegate. Only a test that expects a failure should see it
        /// above zero.
        /// </summary>
        private int failures;
        /// <summary>
        /// Set by the removal handler, so a test can wait for it with a timeout.
        /// </summary>
        private readonly ManualResetEventSlim removed = new ManualResetEventSlim();

        public DeviceTests()
        {
            // Interlocked keeps the count correct even if the delegate runs on a thread other than
            // the test's.
            comm = new Communicator(device.PortName, () => Interlocked.Increment(ref failures), (sender, e) => removed.Set());
            Assert.True(comm.Open());
            process = new CommunicationProcess(comm);
        }

        public void Dispose()
        {
            comm.Close();
            device.Unplug();
        }

        [Fact]
        public void QueryGivesBootStateAndVersions()
        {
            Assert.Equal(BootState.Application, process.AskBootState());
            Assert.True(process.AskVersion());
            Assert.Equal(device.FwVersion, Global.Informations.FwVersion);
            Assert.True(process.AskBLVersion());
            Assert.Equal(device.BLVersion, Global.Informations.BLVersion);
            Assert.Equal(2, process.AskKeyVersion());
            Assert.Equal(0, failures);
        }

        [Fact]
        public void FirmwareUpdateLoadsTheWholeImage()
        {
            // The reset into the boot loader leaves the port closed, so it must be reopened before
            // the next query.
            Assert.True(process.SendReset(BootState.BootLoader));
            Assert.False(comm.IsOpen);
            Assert.True(comm.Open());
            Assert.Equal(BootState.BootLoader, process.AskBootState());

            // The image is 209 bytes, and the values wrap as bytes. With a packet size of 64, the
            // loop sends at offsets 0, 64, 128 and 192, and the last chunk is 17 bytes, so it also
            // tests a short final packet.
            byte[] image = Enumerable.Range(0, 3 * 64 + 17).Select(i => (byte)(i * 7)).ToArray();
            Assert.True(process.SetBinarySize(image.Length));
            short packetSize = process.AskPacketSize();
            Assert.Equal(device.PacketSize, packetSize);
            for (int offset = 0; offset < image.Length; offset += packetSize)
                Assert.True(process.SendBinary(image, offset, Math.Min(packetSize, image.Length - offset)));
            Assert.True(process.SendReset(BootState.Application));

            // Checks what the device stored, so a dropped or reordered chunk would make the test
            // fail.
            Assert.Equal(image.Length, device.BinarySize);
            Assert.Equal(image, device.Image);
            Assert.Equal(BootState.Application, device.BootState);
            Assert.Equal(0, failures);
        }

        [Fact]
        public void CheckUpdateKeyAcceptsOnlyTheDevicesKey()
        {
            // No key is set yet, so even this key is refused. Afterwards only the same version
            // together with the same bytes is accepted.
            Assert.False(process.CheckUpdateKey(2, new byte[] { 1, 2, 3 }));
            device.SetUpdateKey(2, new byte[] { 1, 2, 3 });
            Assert.True(process.CheckUpdateKey(2, new byte[] { 1, 2, 3 }));
            Assert.False(process.CheckUpdateKey(2, new byte[] { 1, 2, 4 }));
            Assert.False(process.CheckUpdateKey(3, new byte[] { 1, 2, 3 }));
        }

        [Fact]
        public void PasswordAndSettingCommandsAreAnswered()
        {
            Assert.True(process.SetPassword(4321));
            Assert.True(process.CheckPassword(4321));
            Assert.False(process.CheckPassword(1234));

            Assert.True(process.SendUISource(3));
            Assert.Equal(new byte[] { 3 }, device.Kept(Command.SendUISource));
            Assert.True(process.sendBinding());
            Assert.NotNull(device.Kept(Command.SendBinding));
            Assert.True(process.sendCustomFailSafe());
            Assert.NotNull(device.Kept(Command.SendCustomFailSafe));
        }

        [Fact]
        public void ParamDatasReadAndUpdateThroughGproCommands()
        {
            // Only the first 32 values are compared with the device's table.
            float[] expected = device.ParamDatas.Take(32).ToArray();
            Assert.True(Global.Informations.SetAllParamDataValue(Converter.ByteArrayToFloatArray(comm.Gpro_CMD(Command.AskParamDatas))));
            Assert.Equal(expected, Global.Informations.GetAllParamDataValue().Take(32));

            // Changes one value, writes the whole table and reads it back raw to confirm the
            // write.
            float[] changed = Global.Informations.GetAllParamDataValue();
            changed[3] = 77f;
            Assert.NotNull(comm.Gpro_CMD(Command.UpdateParamDatas, Converter.FloatArrayToByteArray(changed)));
            Assert.Equal(changed, Converter.ByteArrayToFloatArray(comm.Gpro_CMD(Command.AskParamDatas)));
            // Global.Informations is shared, so the changed values are cleared before other tests
            // use it.
            Global.Informations.ClearParamDatas();
            Assert.Equal(0, failures);
        }

        [Fact]
        public void GarbledReplyIsDroppedBeforeTheRetry()
        {
            // One garbled reply comes before a good one. The full 24-byte answer still arrives,
            // and the failure delegate is not called.
            device.GarbledReplies = 1;
            Assert.Equal(24, comm.Gpro_CMD(Command.AskRadio).Length);
            Assert.Equal(0, failures);
        }

        [Fact]
        public void UnansweredCommandGivesNullAndCallsTheFailureDelegate()
        {
            Assert.Null(comm.CMD(Command.SetDefault));
            Assert.Equal(1, failures);
        }

        [Fact]
        public void UnpluggingCallsTheRemovalHandler()
        {
            device.Unplug();
            // Waits up to six seconds for the Communicator to notice the unplug.
            Assert.True(removed.Wait(TimeSpan.FromSeconds(6)));
        }
    }
}
