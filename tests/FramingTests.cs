/*
 * Checks that the framing classes round-trip. A SendPacket fed byte by byte into a ReturnPacket,
 * and a GproSendPacket fed into a GproReturnPacket, must give back the payload. Flipping one bit
 * at a chosen position must throw PacketFormatException instead.
 */
using System;
using System.Linq;
using Norremex.Communication;
using Xunit;

namespace Norremex.Tests
{
    public class FramingTests
    {
        /// <summary>
        /// The 9s at both ends sit outside the slice that is sent, so they must never appear in the
        /// received data.
        /// </summary>
        private static readonly byte[] source = { 9, 1, 2, 3, 4, 5, 9 };

        /// <summary>
        /// Add keeps returning true until the packet is complete. The assert requires completion on
        /// exactly the last byte, neither earlier nor later.
        /// </summary>
        private static byte[] Receive(byte[] packet)
        {
            ReturnPacket r = new ReturnPacket(Command.SendBirary);
            int i = 0;
            while (r.Add(packet[i])) i++;
            Assert.Equal(packet.Length - 1, i);
            return r.Data;
        }

        private static byte[] GproReceive(byte[] packet)
        {
            GproReturnPacket r = new GproReturnPacket(ResponseCommand.UpdateParamDatas);
            int i = 0;
            while (r.Add(packet[i])) i++;
            Assert.Equal(packet.Length - 1, i);
            return r.Data;
        }

        [Fact]
        public void SendPacketReadBackThroughReturnPacketGivesItsPayload()
        {
            // Offset 1 and count 5 select bytes 1 to 5 of source.
            byte[] packet = new SendPacket(Command.SendBirary, source, 1, 5).Packet;
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, Receive(packet));

            // A payload of 300 bytes is more than one byte can count. The empty case shows that a
            // zero-length payload still frames and completes.
            byte[] large = Enumerable.Range(0, 300).Select(i => (byte)i).ToArray();
            Assert.Equal(large, Receive(new SendPacket(Command.SendBirary, large, 0, large.Length).Packet));
            Assert.Empty(Receive(new SendPacket(Command.SendBirary, new byte[0], 0, 0).Packet));
        }

        [Theory]
        [InlineData(0)] // header
        [InlineData(2)] // device ID
        [InlineData(1)] // checksum byte
        [InlineData(7)] // payload byte, caught by the checksum
        public void ChangedByteThrowsPacketFormatException(int index)
        {
            byte[] packet = new SendPacket(Command.SendBirary, source, 1, 5).Packet;
            // XOR with 0x10 changes one bit while keeping the packet length the same.
            packet[index] ^= 0x10;
            Assert.Throws<PacketFormatException>(() => Receive(packet));
        }

        [Fact]
        public void GproSendPacketReadBackThroughGproReturnPacketGivesItsPayload()
        {
            byte[] packet = new GproSendPacket(Command.UpdateParamDatas, source, 1, 5).Packet;
            // The Gpro frame begins with four fixed bytes, followed by the payload length, here 5.
            Assert.Equal(new byte[] { 0x48, 0x54, 0x50, 0x42, 5 }, packet.Take(5).ToArray());
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, GproReceive(packet));

            // 62 floats make a 248-byte payload.
            byte[] floats = Converter.FloatArrayToByteArray(Enumerable.Range(0, 62).Select(i => i * 1.5f).ToArray());
            Assert.Equal(floats, GproReceive(new GproSendPacket(Command.UpdateParamDatas, floats, 0, floats.Length).Packet));
        }

        [Theory]
        [InlineData(0)] // header
        [InlineData(3)] // command
        [InlineData(10)] // checksum
        public void GproChangedByteThrowsPacketFormatException(int index)
        {
            byte[] packet = new GproSendPacket(Command.UpdateParamDatas, source, 1, 5).Packet;
            packet[index] ^= 0x10;
            Assert.Throws<PacketFormatException>(() => GproReceive(packet));
        }
    }
}
