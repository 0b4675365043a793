using System;

namespace Norremex.Communication
{
    /// <summary>
    /// One command in the layout ReturnPacket checks: Header, checksum byte, DeviceID, command,
    /// 2-byte payload length (low byte first), payload. The checksum byte makes 0x3F XOR every
    /// byte of the packet equal Communicator.Checksum.
    /// </summary>
    class SendPacket
    {
        private readonly byte[] packet;

        public byte[] Packet { get { return packet; } }

        public SendPacket(Command command, byte[] tData, int offset, int count)
        {
            packet = new byte[count + 6];
            packet[0] = Communicator.Header;
            packet[2] = Communicator.DeviceID;
            packet[3] = (byte)command;
            packet[4] = (byte)count;
            packet[5] = (byte)(count >> 8);
            Array.Copy(tData, offset, packet, 6, count);

            byte checksum = (byte)(0x3F ^ Communicator.Checksum);
            foreach (byte b in packet) checksum ^= b;
            packet[1] = checksum;
        }

        public override string ToString()
        {
            string str = "";
            foreach (var i in packet) str += string.Format("0x{0:X}", i) + " ";
            return str;
        }
    }
}
